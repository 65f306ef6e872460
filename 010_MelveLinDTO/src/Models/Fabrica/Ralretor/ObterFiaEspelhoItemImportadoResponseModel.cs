/*
 * Response carrying an item's status, ICMS base and tax values, and its IdItemSg flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class ObterFiaEspelhoItemImportadoResponseModel
    {
        [Column("STATUS")]
        public char? Status { get; set; }
        [Column("VLR_BASE_ICMS")]
        public decimal? VlrBaseIcms { get; set; }
        [Column("VLR_IMPOSTO_ICMS")]
        public decimal? VlrImpostoIcms { get; set; }
        /// <summary>
        /// Only IdItemSg is non-nullable, so it always holds a char, '\0' if never set.
        /// </summary>
        [Required]
        [Column("ID_ITEM_SG")]
        public char IdItemSg { get; set; }
    }
}
