/*
 * Extends the key model with UnidadeMedidaConversao, a required string of at most two characters
 * mapped to its column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecUnidadeConvFornitemModel : PecUnidadeConvFornitemBaseModel
    {
        [Required]
        [MaxLength(2)]
        [Column("UNIDADE_MEDIDA_CONVERSAO")]
        public string UnidadeMedidaConversao { get; set; }
    }
}
