/*
 * Category records keyed by a code of up to two characters: the base model holds only that key,
 * the full model adds the description, and the update model keeps the old code beside the new one.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbCatClienteAutoserviceBaseModel
    {
        [Required]
        [MaxLength(2)]
        [Column("COD_CATEGORIA")]
        public string CodCategoria { get; set; }
    }

    public class VwbCatClienteAutoserviceModel : VwbCatClienteAutoserviceBaseModel
    {
        [MaxLength(100)]
        [Column("DES_CATEGORIA")]
        public string DesCategoria { get; set; }
    }

    public class VwbCatClienteAutoserviceUpdateModel : VwbCatClienteAutoserviceModel
    {
        public string OriginalCodCategoria { get; set; }

        /// <summary>
        /// Takes the new code and description from registroBase and only the code from
        /// registroOriginal, so renaming "A1" to "B2" yields CodCategoria "B2" and
        /// OriginalCodCategoria "A1".
        /// </summary>
        public VwbCatClienteAutoserviceUpdateModel(VwbCatClienteAutoserviceModel registroBase, VwbCatClienteAutoserviceBaseModel registroOriginal)
        {
            OriginalCodCategoria = registroOriginal.CodCategoria;
            CodCategoria = registroBase.CodCategoria;

            DesCategoria = registroBase.DesCategoria;
        }
    }

    public class VwbCatClienteAutoserviceEstruturaUpdateModel
    {
        public VwbCatClienteAutoserviceModel? NovosDadosRegistro { get; set; }
        public VwbCatClienteAutoserviceBaseModel? IdentificadorRegistro { get; set; }
    }
}
