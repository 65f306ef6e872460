namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Tabela usada no Pv 855 36 
    /// </summary>
    public class RetornoFormaPagamento
    {
        /// <summary>
        /// Payment method result: financial cost index, percentage and value as returned, with no
        /// relation between them enforced here.
        /// </summary>
        public double IndiceCustoFinanceiro { get; set; }
        public double Percentual { get; set; }
        public double Valor { get; set; }
    }
}
