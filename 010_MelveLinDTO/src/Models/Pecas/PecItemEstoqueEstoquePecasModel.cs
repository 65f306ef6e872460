/*
 * Item listing row for parts stock: public code and description with length limits, current public
 * price, available quantity, unit and discount, all marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas {
    public class PecItemEstoqueEstoquePecasModel {
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        [Required]
        public decimal PrecoPublicoAtual { get; set; }

        [Required]
        public double Disponivel { get; set; }

        [Required]
        [MaxLength(20)]
        public string UnidadeMedida { get; set; }

        [Required]
        public double PctDesconto { get; set; }
    }
}
