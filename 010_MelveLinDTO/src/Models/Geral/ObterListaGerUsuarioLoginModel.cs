/*
 * Validates a user code and login pair: Usuario must be 0 to 99999, so 100000 fails, and Login
 * must be non-empty and at most 15 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class ObterListaGerUsuarioLoginModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }
        [Required]
        [MaxLength(15)]
        public string Login { get; set; }

    }
}
