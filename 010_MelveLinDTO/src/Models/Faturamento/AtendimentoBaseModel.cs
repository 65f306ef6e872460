/*
 * Holds one attendance's providence date, optional Sexo code, traffic origin code with
 * description, and birth date.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AtendimentoBaseModel
    {
        public DateTime DtaProvidencia { get; set; }
        public int? Sexo { get; set; }
        public string DesOrigemTrafego { get; set; }
        /// <summary>
        /// Not nullable, so an unset birth date reads as DateTime.MinValue.
        /// </summary>
        public DateTime DataNascimento { get; set; }
        public string OrigemTrafego { get; set; }
    }
}
