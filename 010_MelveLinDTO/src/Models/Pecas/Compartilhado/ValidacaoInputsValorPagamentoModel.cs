/*
 * Reports which payment-value inputs are enabled, with a day count and a percentage; NumeroPAC is
 * a bool here.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ValidacaoInputsValorPagamentoModel
    {
        public bool NumeroDiasHabilitado { get; set; }
        public bool DataPagamentoHabilitado { get; set; }
        public bool NumeroPAC { get; set; }
        public int? NumeroDias { get; set; }
        public double Percentual { get; set; }
    }
}
