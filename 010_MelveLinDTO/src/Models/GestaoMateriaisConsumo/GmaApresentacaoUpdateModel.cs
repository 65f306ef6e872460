namespace MelveLin.DTO.Models.GestaoMateriaisConsumo
{
    /// <summary>
    /// Parameters of the UPDATE of GmaApresentacao: the new values (registroBase) plus the original key
    /// (Original*, taken from registroOriginal), so the key itself may change.
    /// </summary>
    public class GmaApresentacaoUpdateModel : GmaApresentacaoModel
    {
        /// <summary>
        /// Valor original de Apresentacao, que localiza o registro a alterar
        /// </summary>
        public string OriginalApresentacao { get; set; }

        public GmaApresentacaoUpdateModel(GmaApresentacaoModel registroBase, GmaApresentacaoBaseModel registroOriginal)
        {
            this.OriginalApresentacao = registroOriginal.Apresentacao;
            this.Apresentacao = registroBase.Apresentacao;
            this.Descricao = registroBase.Descricao;
            this.QtdApresentacao = registroBase.QtdApresentacao;
        }
    }
}
