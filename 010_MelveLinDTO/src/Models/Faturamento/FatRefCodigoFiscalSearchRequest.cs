namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe para realizar a pesquisa via Cod da esdrúxula pivo_select
    /// </summary>
    public class FatRefCodigoFiscalSearchRequest
    {
        #region Campos Pesquisáveis

        /// <summary>
        /// Tipo de transação Origem cadastrada na rede de autoatendimento
        /// </summary>
        public string? TipoTransacao { get; set; }

        /// <summary>
        /// Categoria cadastrada na rede de autoatendimento
        /// </summary>
        public string? Categoria { get; set; }

        /// <summary>
        /// UF cadastrada na rede de autoatendimento
        /// </summary>
        public string? UF { get; set; }

        /// <summary>
        /// CodigoTributacaoOri cadastrado na rede de autoatendimento
        /// </summary>
        public string? CodigoTributacaoOri { get; set; }

        /// <summary>
        /// CodigoTributacao cadastrado na rede de autoatendimento
        /// </summary>
        public string? CodigoTributacao { get; set; }

        /// <summary>
        /// CodFiscalOperacao cadastrado na rede de autoatendimento
        /// </summary>
        public string? CodFiscalOperacao { get; set; }

        #endregion Campos Pesquisáveis
    }
}
