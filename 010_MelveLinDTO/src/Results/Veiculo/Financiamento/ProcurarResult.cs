namespace MelveLin.DTO.Results.Veiculo.Financiamento
{
    /// <summary>
    /// One row of a financing search, mixing the table's configuration (rate, term, year range,
    /// default rule) with the amounts calculated for it. Several calculated values (ValPrestacoes,
    /// ValTac, PercEntrada, Carencia) are nullable and may be null even after the calculation. The
    /// other amounts default to zero, so a zero there does not show whether the value was
    /// calculated or left unset.
    /// </summary>
    public class ProcurarResult
    {
        /// <summary>
        /// Prioridade financiamento
        /// </summary>
        public int Prioridade { get; set; }

        /// <summary>
        /// Taxa
        /// </summary>
        public double Taxa { get; set; }

        /// <summary>
        /// Código financeira
        /// </summary>
        public int Financeira { get; set; }

        /// <summary>
        /// Nome da financeira
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// Tabela de retorno
        /// </summary>
        public string TabelaRetorno { get; set; }

        /// <summary>
        /// Modelo do veículo
        /// </summary>
        public string Modelo { get; set; }

        /// <summary>
        /// Descrição do veículo: N- Novo / U- Usado
        /// </summary>
        public string NovoUsado { get; set; }

        /// <summary>
        /// Ano do veículo inicio
        /// </summary>
        public int AnoVeiculoIni { get; set; }

        /// <summary>
        /// Ano do veículo fim
        /// </summary>
        public int AnoVeiculoFim { get; set; }

        /// <summary>
        /// Prazo calculado
        /// </summary>
        public int Prazo { get; set; }

        /// <summary>
        /// Taxa de prestações calculado
        /// </summary>
        public double TaxaPrestacoes { get; set; }

        /// <summary>
        /// Fator de prestações calculado
        /// </summary>
        public double FatorPrestacoes { get; set; }

        /// <summary>
        /// Codigo da tabela de financiamento veículo
        /// </summary>
        public int Codigo { get; set; }

        /// <summary>
        /// Código da tabela na Financeira
        /// </summary>
        public string CodTabelaFin { get; set; }

        /// <summary>
        /// Taxa Retorno
        /// </summary>
        public double TaxaRetorno { get; set; }

        /// <summary>
        /// Valor da TAC
        /// </summary>
        public double? ValTac { get; set; }

        /// <summary>
        /// Ano do Veículo
        /// </summary>
        public int AnoVeiculo { get; set; }

        /// <summary>
        /// Valor da entrada
        /// </summary>
        public double ValEntrada { get; set; }

        /// <summary>
        /// Percentual de entrada
        /// </summary>
        public double? PercEntrada { get; set; }

        /// <summary>
        /// Valor da prestação calculado
        /// </summary>
        public double? ValPrestacoes { get; set; }

        /// <summary>
        /// Valor financiado calculado
        /// </summary>
        public double ValFinanciado { get; set; }

        /// <summary>
        /// Valor de retorno calculado
        /// </summary>
        public double ValRetorno { get; set; }

        /// <summary>
        /// Valor da comissão do vendedor tabela
        /// </summary>
        public double ComissaoVendedor { get; set; }

        /// <summary>
        /// Valor retorno tac calculado
        /// </summary>
        public double ValRetTac { get; set; }

        /// <summary>
        /// Valor plus calculado
        /// </summary>
        public double ValPlus { get; set; }

        /// <summary>
        /// Valor seguro calculado
        /// </summary>
        public double ValSeguro { get; set; }

        /// <summary>
        /// Valor de outros
        /// </summary>
        public double ValOutros { get; set; }

        /// <summary>
        /// Regra padrao
        /// </summary>
        public string Padrao { get; set; }

        /// <summary>
        /// Carencia
        /// </summary>
        public int? Carencia { get; set; }

        /// <summary>
        /// Total has no description. It is a non-nullable double, so a row that never sets it reads
        /// as 0 rather than null.
        /// </summary>
        public double Total { get; set; }
    }
}
