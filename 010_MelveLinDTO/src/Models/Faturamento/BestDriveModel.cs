/*
 * Holds one contact record: name, reason code and description, contact and closing dates,
 * situation, Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class BestDriveModel
    {
        public string Contato { get; set; }
        public string DesMotivo { get; set; }
        public DateTime DtaContato { get; set; }
        /// <summary>
        /// Not nullable, so an unset closing date reads as DateTime.MinValue.
        /// </summary>
        public DateTime DtaFechamento { get; set; }
        public int Empresa { get; set; }
        public string Motivo { get; set; }
        public string Nome { get; set; }
        public int Revenda { get; set; }
        public string Situacao { get; set; }
    }
}
