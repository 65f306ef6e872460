/*
 * The same three-level pattern as the other record types in this folder. A base type carries the
 * CodKpi key, the full type adds DesKpi, and the update type stores the prior key beside the new
 * data. The Estrutura type holds the two objects that the update constructor combines.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class RennotiaKpiBaseModel
    {
        #region * Construtores *

        public RennotiaKpiBaseModel()
        {
        }

        #endregion

        #region * Propriedades *

        /// <summary>
        /// Range accepts 0 through 99, so a three-digit value such as 100 is rejected with the
        /// two-digit message.
        /// </summary>
        [Column("COD_KPI")]
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int CodKpi { get; set; }

        #endregion
    }

    public class RennotiaKpiModel : RennotiaKpiBaseModel
    {
        #region * Propriedades *

        [Column("DES_KPI")]
        [MaxLength(100)]
        public string DesKpi { get; set; }

        #endregion
    }

    public class RennotiaKpiUpdateModel : RennotiaKpiModel
    {
        #region * Propriedades *
        public int OriginalCodKpi { get; set; }
        #endregion
        #region * Construtores *
        /// <summary>
        /// Takes CodKpi and DesKpi from registroBase and only the old key from registroOriginal.
        /// For example, 3 changed to 4 gives OriginalCodKpi 3 and CodKpi 4.
        /// </summary>
        public RennotiaKpiUpdateModel(RennotiaKpiModel registroBase, RennotiaKpiBaseModel registroOriginal)
        {
            OriginalCodKpi = registroOriginal.CodKpi;
            CodKpi = registroBase.CodKpi;
            DesKpi = registroBase.DesKpi;
        }
        #endregion
    }

    public class RennotiaKpiEstruturaUpdateModel
    {
        public RennotiaKpiModel NovosDadosRegistro { get; set; }
        public RennotiaKpiBaseModel IdentificadorRegistro { get; set; }
    }
}
