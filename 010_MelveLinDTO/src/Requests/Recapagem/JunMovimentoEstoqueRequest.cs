namespace MelveLin.DTO.Requests.Recapagem
{
    /// <summary>
    /// Modelo solicitação para gerar baixa de estoque no MELVELIN
    /// </summary>
    public class JunMovimentoEstoqueRequest
    {
        /// <summary>
        /// Codigo do item da movimentacao
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// Codigo da empresa da movimentacao
        /// </summary>
        public int cdEmpresa { get; set; }

        /// <summary>
        /// Modelo de item da movimentacao
        /// </summary>
        public JunItemRequest item { get; set; }

        /// <summary>
        /// Data da movimentacao
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// Tipo de operção da baixa no DMS
        /// </summary>
        public string tpOperacao { get; set; }

        /// <summary>
        /// Quantidade movimentada
        /// </summary>
        public decimal qtd { get; set; }

        /// <summary>
        /// Valor da movimentacao
        /// </summary>
        public decimal valor { get; set; }

        /// <summary>
        /// Numero do documento da movimentacao
        /// </summary>
        public long documento { get; set; }

        /// <summary>
        /// Observacao da movimentação
        /// </summary>
        public string observacao { get; set; }

        /// <summary>
        /// Codigo da movimentação no SOS
        /// </summary>
        public string cdMovtoEstoqueApollo { get; set; }

        /// <summary>
        /// Se a movimentação está cancelada
        /// </summary>
        public string stCancelamento { get; set; }
    }
}
