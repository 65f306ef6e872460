namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Classe utilizada para realizar a duplicação de um registro
    /// </summary>
    public class DuplicacaoRequest
    {
        #region Duplicação

        /// <summary>
        /// Campo para armazenar o valor de tipo de transação que o usuário selecionou para ser duplicado
        /// </summary>
        public string? DuplicacaoTipoTransacao { get; set; }

        /// <summary>
        /// Campo para armazenar o valor de categoria que o usuário selecionou para ser duplicado
        /// </summary>
        public string? DuplicacaoCategoria { get; set; }

        /// <summary>
        /// Campo para armazenar o valor do Estado que o usuário selecionou para duplicar
        /// </summary>
        public string? DuplicacaoUF { get; set; }

        /// <summary>
        /// Campo para armazenar o valor da Tributação Origem que o usuário selecionou para duplicar
        /// </summary>
        public string DuplicacaoCodigoTributacaoOri { get; set; }

        #endregion Duplicação

        #region Inserção

        /// <summary>
        /// Código da empresa
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// código da revenda
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// tipo da transação
        /// </summary>
        public string TipoTransacao { get; set; }

        /// <summary>
        /// sigla da UF
        /// </summary>
        public string UF { get; set; }

        /// <summary>
        /// código da categoria
        /// </summary>
        public int Categoria { get; set; }

        /// <summary>
        /// código fiscal da operação
        /// </summary>
        public int CodFiscalOperacao { get; set; }

        /// <summary>
        /// Situação
        /// </summary>
        public string Situacao { get; set; }

        /// <summary>
        /// Código de tributação
        /// </summary>
        public int CodigoTributacao { get; set; }

        /// <summary>
        /// Percentual da margem de lucro
        /// </summary>
        public int PctMargemLucroCFOP { get; set; }

        /// <summary>
        /// Código da tributação origem
        /// </summary>
        public int CodigoTributacaoOri { get; set; }

        /// <summary>
        /// Código do benefício fiscal
        /// </summary>
        public string? CodBenefFiscal { get; set; }

        #endregion Inserção
    }
}
