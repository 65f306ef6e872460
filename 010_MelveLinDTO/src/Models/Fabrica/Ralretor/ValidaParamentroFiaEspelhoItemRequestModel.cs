/*
 * Carries ICMS base and tax amounts with the IdItemSg flag, without Required or Range attributes,
 * so no field is validated.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class ValidaParamentroFiaEspelhoItemRequestModel
    {
        [Column("VLR_BASE_ICMS")]
        public decimal? VlrBaseIcms { get; set; }
        [Column("VLR_IMPOSTO_ICMS")]
        public decimal? VlrImpostoIcms { get; set; }
        [Column("ID_ITEM_SG")]
        public char IdItemSg { get; set; }
    }
}
