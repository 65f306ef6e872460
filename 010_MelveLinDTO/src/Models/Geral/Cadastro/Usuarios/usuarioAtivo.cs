/*
 * Pairs a user key with the ativo string and the uAtivo boolean, kept side by side.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class usuarioAtivo
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public string ativo { get; set; }
        public bool uAtivo { get; set; }
    }
}
