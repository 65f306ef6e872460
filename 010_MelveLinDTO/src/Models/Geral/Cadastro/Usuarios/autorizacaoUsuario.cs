/*
 * Pairs a user key with a nullable tipoTelaAutorizacao character and an autorizacao boolean.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class autorizacaoUsuario
    {
        [Required]
        [Key]
        public int usuario { get; set; }

        public char? tipoTelaAutorizacao { get; set; }

        public bool autorizacao { get; set; }
    }
}
