/*
 * Pairs a box number, checked to the range 0 through 999999999, with an optional description that
 * validation caps at 500 characters and accepts when null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosOfiBoxAux
    {
        [Required]
        [Range(0, 999999999, ErrorMessage = ("Campo pode ter no máximo de 9 digitos"))]
        public int Box { get; set; }
        [MaxLength(500)]
        public string? Descricao { get; set; }
    }
}
