namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    /// <summary>
    /// Parameters of the UPDATE of GmaCotacaoMaterial: the new values (registroBase) plus the original key
    /// (Original*, taken from registroOriginal), so the key itself may change.
    /// </summary>
    public class GmaCotacaoMaterialUpdateModel : GmaCotacaoMaterialModel
    {
        /// <summary>
        /// Valor original de Cotacao, que localiza o registro a alterar
        /// </summary>
        public int OriginalCotacao { get; set; }

        /// <summary>
        /// Valor original de Lancamento, que localiza o registro a alterar
        /// </summary>
        public int OriginalLancamento { get; set; }

        /// <summary>
        /// Valor original de Material, que localiza o registro a alterar
        /// </summary>
        public int OriginalMaterial { get; set; }

        public GmaCotacaoMaterialUpdateModel(GmaCotacaoMaterialModel registroBase, GmaCotacaoMaterialBaseModel registroOriginal)
        {
            this.OriginalCotacao = registroOriginal.Cotacao;
            this.Cotacao = registroBase.Cotacao;
            this.OriginalLancamento = registroOriginal.Lancamento;
            this.Lancamento = registroBase.Lancamento;
            this.OriginalMaterial = registroOriginal.Material;
            this.Material = registroBase.Material;
            this.Quantidade = registroBase.Quantidade;
            this.Apresentacao = registroBase.Apresentacao;
            this.DescricaoAdicional = registroBase.DescricaoAdicional;
            this.Situacao = registroBase.Situacao;
            this.ValorUnitario = registroBase.ValorUnitario;
        }
    }
}
