/*
 * An order type: a required number from 1 to 99 and a required description of 1 to 30 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecTiposPedidoModels
    {
        [Required]
        [Range(1,99)]
        public int tipo { get; set; }
        [Required]
        [StringLength(30, MinimumLength = 1)]
        public string desTipo { get; set; }
    }
}
