namespace MelveLin.DTO.Results.Veiculo.Financiamento
{
    /// <summary>
    /// Raw rule data for a financing search, read before any calculation. The Regra*, Retorno* and
    /// Padrao fields are strings whose codes are interpreted elsewhere. Amounts paired with them
    /// are non-nullable and default to 0. Only Tac, PercEntrada and Carencia can be null, so code
    /// that reads them must check for null before doing arithmetic.
    /// </summary>
    public class SelectProcurarResult
    {
        /// <summary>
        /// Nome da financeira
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// Valor da TAC
        /// </summary>
        public double? Tac { get; set; }

        /// <summary>
        /// Regra de retorno da TAC
        /// </summary>
        public string RegraRetornoTac { get; set; }

        /// <summary>
        /// Valor de Retorno TAC calculado
        /// </summary>
        public double ValRetTac { get; set; }

        /// <summary>
        /// Regra do VEI_TABFINANCEIRA
        /// </summary>
        public string RegraPlus { get; set; }

        /// <summary>
        /// Regra do VEI_TABFINANCEIRA
        /// </summary>
        public double ValPlus { get; set; }

        /// <summary>
        /// Regra do VEI_TABFINANCEIRA
        /// </summary>
        public string RegraSeguro { get; set; }

        /// <summary>
        /// Regra do VEI_TABFINANCEIRA
        /// </summary>
        public double ValSeguro { get; set; }

        /// <summary>
        /// Regra do VEI_TABFINANCEIRA
        /// </summary>
        public string RetornoSeguro { get; set; }

        /// <summary>
        /// Regra do VEI_TABFINANCEIRA
        /// </summary>
        public string RegraOutros { get; set; }

        /// <summary>
        /// Regra do VEI_TABFINANCEIRA
        /// </summary>
        public double ValOutros { get; set; }

        /// <summary>
        /// Regra do VEI_TABFINANCEIRA
        /// </summary>
        public string RetornoOutros { get; set; }

        /// <summary>
        /// Código da Tabela de comissão VEI_TABFINANCEIRAVEICULO.Codigo
        /// </summary>
        public int Codigo { get; set; }

        /// <summary>
        /// Código da Financeira VEI_TABFINANCEIRA.Financeira
        /// </summary>
        public int Financeira { get; set; }

        /// <summary>
        /// Tipo da buscar da query por exemplo F = Função
        /// </summary>
        public string Tipo { get; set; }

        /// <summary>
        /// Mostra se o veículo é N (Novo) ou U (Usado)
        /// </summary>
        public string NovoUsado { get; set; }

        /// <summary>
        /// Modelo do Veículo - VEI_TABFINANCEIRAVEICULO.Modelo
        /// </summary>
        public string Modelo { get; set; }

        /// <summary>
        /// Ano Veículo da tabela de financiamento  - VEI_TABFINANCEIRAVEICULO.AnoVeiculoIni
        /// </summary>
        public int AnoVeiculoIni { get; set; }

        /// <summary>
        /// Ano Veículo da tabela de financiamento  - VEI_TABFINANCEIRAVEICULO.AnoVeiculoFim
        /// </summary>
        public int AnoVeiculoFim { get; set; }

        /// <summary>
        /// Percentual de entrada - VEI_TABFINANCEIRAVEICULO.PercEntrada
        /// </summary>
        public double? PercEntrada { get; set; }

        /// <summary>
        /// Regra de Comissão
        /// </summary>
        public string RegraComissao { get; set; }

        /// <summary>
        /// Valor da comissão
        /// </summary>
        public double ValComissao { get; set; }

        /// <summary>
        /// Código da Tabela na Financeira - VEI_TABFINANCEIRAVEICULO.CodTabelaFin
        /// </summary>
        public string CodTabelaFin { get; set; }

        /// <summary>
        /// Tabela de Retorno
        /// </summary>
        public string TabelaRetorno { get; set; }

        /// <summary>
        /// Taxa de Retorno calculado
        /// </summary>
        public double TaxaRetorno { get; set; }

        /// <summary>
        /// Prazo Financiamento
        /// </summary>
        public int Prazo { get; set; }

        /// <summary>
        /// Fator de Prestações calculado
        /// </summary>
        public double FatorPrestacoes { get; set; }

        /// <summary>
        /// Taxa das Prestações Calculado
        /// </summary>
        public double TaxaPrestacoes { get; set; }

        /// <summary>
        /// REgra Padrão calculado
        /// </summary>
        public string Padrao { get; set; }

        /// <summary>
        /// Carrência financiamento
        /// </summary>
        public int? Carencia { get; set; }
    }
}
