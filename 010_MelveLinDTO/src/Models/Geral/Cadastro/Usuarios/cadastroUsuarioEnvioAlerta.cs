/*
 * Pairs a user key with a nome string, and usuario is marked as the key.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class cadastroUsuarioEnvioAlerta
    {
        [Required]
        [Key]
        public int usuario { get; set; }

        public string nome { get; set; }
    }
}
