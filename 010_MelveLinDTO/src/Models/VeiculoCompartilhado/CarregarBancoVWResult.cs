/*
 * Result of a financing load: entry, financed amount, instalment value and count, total and factor
 * as doubles, plus a finance-company code.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class CarregarBancoVWResult
    {       
        public double Entrada { get; set; }
        public double ValFinanciado{ get; set; }
        public double ValParcelas { get; set; }
        /// <summary>
        /// QtdParcelas is a double here but an int? in DadosPagamento and RetornaNegociacao, so
        /// copying it across needs a cast.
        /// </summary>
        public double QtdParcelas{ get; set; }
        public double TotalFinanciamento{ get; set; }
        public double FatorParcela{ get; set; }
        public int Financeira{ get; set; }
    }
}
