/*
 * Pairs a user key with the bloqueado string and the uBloqueado boolean, kept side by side.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class usuarioBloqueado
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public string bloqueado { get; set; }
        public bool uBloqueado { get; set; }
    }
}
