/*
 * A colour code with its description, both Required and capped at 10 and 40 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class RetornaCor
    {
        [Required]
        [MaxLength(10)]
        public string Cor { get; set; }
        [Required]
        [MaxLength(40)]
        public string DesCor { get; set; }
    }
}
