/*
 * Pairs a user key with an optional enderecoBuscaCentralTelefonica string, with no length or
 * format checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class ramalTelefonico
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        public string? enderecoBuscaCentralTelefonica { get; set; }
    }
}
