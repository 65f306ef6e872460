/*
 * Pairs a user key with the sessaoUnica character and the sessaoUni boolean.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class utilizarSessaoUnica
    {
        [Required]
        [Key]
        public int usuario { get; set; }

        public char? sessaoUnica { get; set; }

        public bool sessaoUni { get; set; }
    }
}
