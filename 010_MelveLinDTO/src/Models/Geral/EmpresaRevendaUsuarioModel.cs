/*
 * Identifies a company and revenda pair with an optional trade name. Range checks cap the numbers
 * at six and two digits, and MaxLength caps the name at 40 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class EmpresaRevendaUsuarioModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [MaxLength(40)]
        public string NomeFantasia { get; set; }
    }
}
