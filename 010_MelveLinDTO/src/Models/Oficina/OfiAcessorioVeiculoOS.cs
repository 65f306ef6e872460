/*
 * Pairs a number limited to 0 through 999 with a required single status character.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiAcessorioVeiculoOS
    {
        [Required]
        [Range(0, 999, ErrorMessage = ("Campo pode ter no máximo de 3 digitos"))]
        public int AcessorioVeiculo { get; set; }
        [Required]
        public char Situacao { get; set; }
    }
}
