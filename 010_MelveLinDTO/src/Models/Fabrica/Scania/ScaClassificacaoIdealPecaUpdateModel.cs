/*
 * Merges new values with the three original key fields, so an update can find the row by
 * IdClassificacaoIdeal, Empresa and Revenda as they were, even when the new key differs.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaClassificacaoIdealPecaUpdateModel : ScaClassificacaoIdealPecaModel
    {
        public int OriginalIdClassificacaoIdeal { get; set; }

        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Key fields come from both arguments and data fields only from registroBase; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public ScaClassificacaoIdealPecaUpdateModel(ScaClassificacaoIdealPecaModel registroBase, ScaClassificacaoIdealPecaBaseModel registroOriginal)
        {
            OriginalIdClassificacaoIdeal = registroOriginal.IdClassificacaoIdeal;
            IdClassificacaoIdeal = registroBase.IdClassificacaoIdeal;
            DataMovto = registroBase.DataMovto;
            ItemEstoque = registroBase.ItemEstoque;
            QtdEstoqueIdeal = registroBase.QtdEstoqueIdeal;
            TipoClassificacao = registroBase.TipoClassificacao;
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
        }
    }
}
