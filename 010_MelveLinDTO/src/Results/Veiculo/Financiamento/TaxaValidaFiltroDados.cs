namespace MelveLin.DTO.Results.Veiculo.Financiamento
{
    /// <summary>
    /// Amounts used to filter valid rates. The first eight are plain doubles that default to 0.
    /// Only FFinanciado and FValorPrestacao can be null, so an unset value there is null rather
    /// than zero.
    /// </summary>
    public class TaxaValidaFiltroDados
    {
        /// <summary>
        /// Entry amount used by the filter. It is not nullable, so leaving it unset filters as 0.
        /// </summary>
        public double FValorEntrada { get; set; }

        public double FValorFinanciar { get; set; }

        public double FValorRetornoFin { get; set; }

        public double FValorComissao { get; set; }

        public double FValorRetornoTAC { get; set; }

        /// <summary>
        /// Configuração do plus
        /// </summary>
        public double FValorPlus { get; set; }

        /// <summary>
        /// Configuração seguro
        /// </summary>
        public double FValorSeguro { get; set; }

        /// <summary>
        /// Configuração de outros
        /// </summary>
        public double FValorOutros { get; set; }

        /// <summary>
        /// Configuração do financiado
        /// </summary>
        public double? FFinanciado { get; set; }

        /// <summary>
        /// Configuração da prestação
        /// </summary>
        public double? FValorPrestacao { get; set; }
    }
}
