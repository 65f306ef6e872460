/*
 * Holds a payment condition with its description and Empresa, plus optional QuantidadeDias and
 * Peramortiza values.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FormaPagtoAuxiliar
    {
        public int? QuantidadeDias { get; set; }
        public string Condicao { get; set; }
        public string DesCondicao { get; set; }
        public int? Peramortiza { get; set; }
        public int Empresa { get; set; }
    }
}
