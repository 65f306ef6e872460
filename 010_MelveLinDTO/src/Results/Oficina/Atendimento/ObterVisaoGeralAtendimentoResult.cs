/*
 * Extends ResumoAtendimentoResult with parts and services totals and computes subtotal, tax,
 * discount and grand totals on each read. Tot takes the discounts and TotDescontoFranquia off the
 * subtotal and adds taxes: parts 100, services 50, discounts 10, franchise 5 and taxes 3 give 138.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ObterVisaoGeralAtendimentoResult : ResumoAtendimentoResult
    {
        public double TotPecas { get; set; }
        public double TotServicos { get; set; }
        public double SubTot => TotServicos + TotPecas;
        public double TotImpostosPecas { get; set; }
        public double TotImpostosServicos { get; set; }
        public double TotImpostos => TotImpostosPecas + TotImpostosServicos;
        public double TotDescontoPecas { get; set; }
        public double TotDescontoServicos { get; set; }
        public double TotDesconto => TotDescontoPecas + TotDescontoServicos;
        public double TotDescontoFranquiaPecas { get; set; }
        public double TotDescontoFranquiaServicos { get; set; }
        /// <summary>
        /// Set directly, not summed from the two franchise fields above, so Tot uses only this
        /// value.
        /// </summary>
        public double TotDescontoFranquia { get; set; }
        public double Tot => (TotPecas + TotServicos) - TotDesconto - TotDescontoFranquia + TotImpostos;
    }
}
