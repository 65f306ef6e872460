/*
 * Identifies one item of one revenda by three required ints for a maintenance lookup. Because they
 * are value types, an omitted field arrives as 0 rather than failing [Required].
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class BuscaManutencaoItemRevendaRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }
}
