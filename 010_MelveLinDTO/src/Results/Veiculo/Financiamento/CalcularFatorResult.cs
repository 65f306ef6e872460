namespace MelveLin.DTO.Results.Veiculo.Financiamento
{
    /// <summary>
    /// Result of one financing-factor calculation. The entry percentage is nullable while the entry
    /// value is not, so a caller can tell "no percentage" apart from a zero value.
    /// </summary>
    public class CalcularFatorResult
    {
        /// <summary>
        /// Percentual de entrada calculado
        /// </summary>
        public double? PercentualEntrada { get; set; }

        /// <summary>
        /// Valor da entrada
        /// </summary>
        public double ValEntrada { get; set; }

        /// <summary>
        /// Código financeira
        /// </summary>
        public int Financeira { get; set; }

        /// <summary>
        /// Prazo
        /// </summary>
        public int Prazo { get; set; }

        /// <summary>
        /// Taxa prestações
        /// </summary>
        public double TaxaPrestacoes { get; set; }

        /// <summary>
        /// Tabela retorno
        /// </summary>
        public string TabelaRetorno { get; set; }

        /// <summary>
        /// Valor financiado
        /// </summary>
        public double ValFinanciado { get; set; }

        /// <summary>
        /// Valor da prestação
        /// </summary>
        public double ValPrestacoes { get; set; }

        /// <summary>
        /// Fator de prestações
        /// </summary>
        public double FatorPrestacoes { get; set; }

        /// <summary>
        /// Valor de retorno
        /// </summary>
        public double ValRetorno { get; set; }
    }
}
