/*
 * Turns a new item record and the key it replaces into one flat object, keeping the original id
 * apart from the new one so the stored key itself can change.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Tordavo
{
    public class FraItemEstoqueUpdateModel : FraItemEstoqueModel
    {
        #region Propriedades

        public long OriginalIdFraItemEstoque { get; set; }

        #endregion

        #region Construtores

        /// <summary>
        /// Copies every field from registroBase and only the id from registroOriginal; a null
        /// argument throws on its first read.
        /// </summary>
        public FraItemEstoqueUpdateModel(FraItemEstoqueModel registroBase, FraItemEstoqueBaseModel registroOriginal)
        {
            OriginalIdFraItemEstoque = registroOriginal.IdFraItemEstoque;
            IdFraItemEstoque = registroBase.IdFraItemEstoque;
            Empresa = registroBase.Empresa;
            ItemEstoque = registroBase.ItemEstoque;
            IdFraProduto = registroBase.IdFraProduto;
        }

        #endregion
    }
}
