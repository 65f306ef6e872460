namespace MelveLin.DTO.Models.Atendimentos
{
    /// <summary>
    /// Transaction type settings. Most flags are single chars with no attribute validation.
    /// </summary>
    public class TipoTransacaoDetalhe
    {
        /// <summary>
        /// CONTEM UMA PEQUENA DESCRIÇÃO SOBRE O TIPO DA TRANSAÇÃO.
        /// </summary>
        public string DescricaoTipoTransacao { get; set; }

        /// <summary>
        /// INDICA QUAL A FINALIDADE DA IMPORTAÇÃO DA NOTA.
        /// </summary>
        public char? CodigoFinNfe { get; set; }

        /// <summary>
        /// INDICA QUAL O TIPO DE PREÇO, SERÁ SUGERIDO AUTOMATICAMENTE NAS MOVIMENTAÇÕES (CONFORME ENDEREÇO EFETIVO) PARA AS PEÇAS.	(C)ÚLTIMO CUSTO DE COMPRA (M)CUSTO MÉDIO (R)CUSTO REPOSIÇÃO (P)PREÇO PÚBLICO (G)PREÇO GARANTIA (F)VALOR DA OPERAÇÃO
        /// </summary>
        public char Valorizacao { get; set; }

        /// <summary>
        /// INDICA SE O TIPO DE TRANSAÇÃO CONSIDERA E GRAVA A OPERAÇÃO PARA CALCULO DE RENTABILIDADE DAS PEÇAS ESTOCÁVEIS.
        /// </summary>
        public char CalculaRentabilidade { get; set; }

        /// <summary>
        /// INDICA SE A TRANSAÇÃO CALCULA O PISCOFINS
        /// </summary>
        public char? CalculaPisCofins { get; set; }

        /// <summary>
        /// INDICA SE A TRANSAÇÃO CALCULA A RETENÇÃO DE PISCOFINS, E CALCULA O LIMITE.   N - NÃOR - RETEMS - RETEM E CALCULA
        /// </summary>
        public char? CalculaRetencaoPisCofins { get; set; }

        /// <summary>
        /// INDICA SE AS PEÇAS NÃO CONTABIL ENTRARAM EM CHAMAR VENDA A ORDEM PARA ALOCAR AS PEÇAS E IGNORAR O CHAMAR VENDA A ORDEM.
        /// </summary>
        public char? ChamarVendaAOrdem { get; set; }

        /// <summary>
        /// INDICA QUAL O SUBTIPO DE TRANSAÇÃO
        /// </summary>
        public char SubTipoTransacao { get; set; }

        /// <summary>
        /// INDICA QUAL O TIPO DE TRANSAÇÃO
        /// </summary>
        public char TipoTransacao { get; set; }

        /// <summary>
        /// INDICA A INCIDENCIA DO IPI NOS PRODUTOS NÃO ESTOCAVEIS.  (0)SEM IPI NA VENDA 1)GRAVA IPI 2)E/S/D COM IPI
        /// </summary>
        public char IpiVenda { get; set; }

        /// <summary>
        /// INDCA SE SERÁ OU NÃO USADO PORCENTAGENS DE ACRÉSCIMO E DESCONTO NA TRANSAÇÃO, CONFORME AS VENDAS FEITAS, ACIMA DE VALOR DE SOLICITADO POR PORCENTAGEM.
        /// </summary>
        public char? UsaPctAcrescDescontoTransacao { get; set; }

        /// <summary>
        /// The flags from here down have no doc comments and no validation; these nullable chars
        /// may be null.
        /// </summary>
        public char? PertenceTerceirosPodeSair { get; set; }

        public char? NotaOrdem { get; set; }

        public char? ExcluirIcmsBasePisCofins { get; set; }

        public char? ExcluirFcpBasePisCofins { get; set; }
    }
}
