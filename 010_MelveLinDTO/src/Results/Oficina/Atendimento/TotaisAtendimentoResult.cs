/*
 * Totals for an atendimento, with the same formulas as ObterVisaoGeralAtendimentoResult under
 * longer names. Total takes the discounts and TotalDescontoFranquia off the subtotal and adds
 * taxes: parts 80, services 20, discounts 5, franchise 0 and taxes 2 give 97.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class TotaisAtendimentoResult
    {
        public double TotalPecas { get; set; }
        public double TotalServicos { get; set; }
        public double SubTotal => TotalServicos + TotalPecas;
        public double TotalImpostosPecas { get; set; }
        public double TotalImpostosServicos { get; set; }
        public double TotalImpostos => TotalImpostosPecas + TotalImpostosServicos;
        public double TotalDescontoPecas { get; set; }
        public double TotalDescontoServicos { get; set; }
        public double TotalDesconto => TotalDescontoPecas + TotalDescontoServicos;
        public double TotalDescontoFranquiaPecas { get; set; }
        public double TotalDescontoFranquiaServicos { get; set; }
        /// <summary>
        /// Set directly rather than summed from its parts and services fields, so Total reads only
        /// this value.
        /// </summary>
        public double TotalDescontoFranquia { get; set; }

        public double Total => (TotalPecas + TotalServicos) - TotalDesconto - TotalDescontoFranquia + TotalImpostos;
    }
}
