/*
 * Pairs a user key with a status string that has no format restriction.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class cadastroUsuarioStatus
    {
        [Required]
        [Key]
        public int usuario { get; set; }

        public string status { get; set; }
    }
}
