/*
 * Builds one flat brand update from the new values and the original key, so the key can be changed
 * while the old one still locates the row.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Tordavo
{
    public class FraMarcaUpdateModel : FraMarcaModel
    {
        #region Propriedades

        public int OriginalIdFraMarca { get; set; }

        #endregion

        #region Construtores

        /// <summary>
        /// Only the id comes from registroOriginal; all else, including the new id, comes from
        /// registroBase.
        /// </summary>
        public FraMarcaUpdateModel(FraMarcaModel registroBase, FraMarcaBaseModel registroOriginal)
        {
            OriginalIdFraMarca = registroOriginal.IdFraMarca;
            IdFraMarca = registroBase.IdFraMarca;
            MarcaId = registroBase.MarcaId;
            MarcaNome = registroBase.MarcaNome;
            Marca = registroBase.Marca;
        }

        #endregion
    }
}
