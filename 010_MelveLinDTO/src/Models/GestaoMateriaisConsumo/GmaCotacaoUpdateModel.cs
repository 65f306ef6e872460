namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    /// <summary>
    /// Parameters of the UPDATE of GmaCotacao: the new values (registroBase) plus the original key
    /// (Original*, taken from registroOriginal), so the key itself may change.
    /// </summary>
    public class GmaCotacaoUpdateModel : GmaCotacaoModel
    {
        /// <summary>
        /// Valor original de Cotacao, que localiza o registro a alterar
        /// </summary>
        public int OriginalCotacao { get; set; }

        public GmaCotacaoUpdateModel(GmaCotacaoModel registroBase, GmaCotacaoBaseModel registroOriginal)
        {
            this.OriginalCotacao = registroOriginal.Cotacao;
            this.Cotacao = registroBase.Cotacao;
            this.Comprador = registroBase.Comprador;
            this.Situacao = registroBase.Situacao;
            this.Obrigatoriedade = registroBase.Obrigatoriedade;
            this.DtaAbertura = registroBase.DtaAbertura;
            this.NroSolicitacao = registroBase.NroSolicitacao;
            this.CriadoApollo = registroBase.CriadoApollo;
            this.DtaEnvioAprovacao = registroBase.DtaEnvioAprovacao;
            this.DtaFinalizada = registroBase.DtaFinalizada;
            this.Observacao = registroBase.Observacao;
            this.TipoCotacaoSelecionada = registroBase.TipoCotacaoSelecionada;
        }
    }
}
