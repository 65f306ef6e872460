/*
 * Describes a unit of measure: a required two-character code, plus an optional description, sales
 * multiple, conversion factor and unidadeMedidaSefaz code, each length-limited where a string.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecUnidadeMedidaModel
    {
        [Required]
        [MaxLength(2)]
        public string? unidadeMedida { get; set; }

        [MaxLength(20)]
        public string? desUnidadeMedida { get; set; }

        public decimal? multiploVenda { get; set; }

        public decimal? fatorConversaoMedida { get; set; }

        [MaxLength(6)]
        public string? unidadeMedidaSefaz { get; set; }
    }
}
