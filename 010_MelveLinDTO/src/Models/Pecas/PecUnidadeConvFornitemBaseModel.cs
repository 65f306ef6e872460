/*
 * Holds the three-part key of a PecUnidadeConvFornitem row, mapping each property to its column
 * and bounding it by digit count: Empresa up to 6 digits, Cliente up to 8, ItemEstoque up to 7,
 * none negative.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecUnidadeConvFornitemBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }
}
