namespace MelveLin.DTO.Results.Veiculo.Financiamento
{
    /// <summary>
    /// A finance company option in a selection list. Tac is nullable, so a company with no TAC
    /// configured is shown as null, not zero.
    /// </summary>
    public class FinanceiraItemSelectResult
    {
        /// <summary>
        /// Código da financeira
        /// </summary>
        public int Cliente { get; set; }

        /// <summary>
        /// Nome da financeira
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// TAC da veiculo da financeira
        /// </summary>
        public double? Tac { get; set; }
    }
}
