/*
 * Returns the status, ICMS base and tax for one imported item. Only IdItemSg is non-nullable, so
 * it holds '\0' when unset.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class ObterChrEspelhoItemImportadoResponseModel
    {
        [Column("STATUS")]
        public char? Status { get; set; }
        [Column("VLR_BASE_ICMS")]
        public decimal? VlrBaseIcms { get; set; }
        [Column("VLR_IMPOSTO_ICMS")]
        public decimal? VlrImpostoIcms { get; set; }
        [Required]
        [Column("ID_ITEM_SG")]
        public char IdItemSg { get; set; }
    }
}
