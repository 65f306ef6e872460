/*
 * Three related shapes for one record keyed by CodEtapa. A base type carries only the key, a full
 * type adds DesEtapa, and an update type stores the old key beside the new values. The Estrutura
 * type pairs a full record with a base record, matching the two arguments the update constructor
 * takes. Column attributes give the column names for mappers that read them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class RennotiaEtapaBaseModel
    {
        #region * Construtores *

        public RennotiaEtapaBaseModel()
        {
        }

        #endregion

        #region * Propriedades *

        /// <summary>
        /// Range limits CodEtapa to 0 through 999. Required adds nothing for an int, since the
        /// property always has a value: an omitted code binds as 0 and passes.
        /// </summary>
        [Column("COD_ETAPA")]
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int CodEtapa { get; set; }

        #endregion
    }

    public class RennotiaEtapaModel : RennotiaEtapaBaseModel
    {
        #region * Propriedades *

        [Column("DES_ETAPA")]
        [MaxLength(100)]
        public string DesEtapa { get; set; }

        #endregion
    }

    public class RennotiaEtapaUpdateModel : RennotiaEtapaModel
    {
        #region * Propriedades *
        public int OriginalCodEtapa { get; set; }
        #endregion
        #region * Construtores *
        /// <summary>
        /// The new values come from registroBase and the key from registroOriginal. Editing code 5
        /// to 7 gives OriginalCodEtapa 5 and CodEtapa 7. Passing null for either argument throws
        /// NullReferenceException.
        /// </summary>
        public RennotiaEtapaUpdateModel(RennotiaEtapaModel registroBase, RennotiaEtapaBaseModel registroOriginal)
        {
            OriginalCodEtapa = registroOriginal.CodEtapa;
            CodEtapa = registroBase.CodEtapa;
            DesEtapa = registroBase.DesEtapa;
        }
        #endregion
    }

    public class RennotiaEtapaEstruturaUpdateModel
    {
        public RennotiaEtapaModel NovosDadosRegistro { get; set; }
        public RennotiaEtapaBaseModel IdentificadorRegistro { get; set; }
    }
}
