/*
 * Holds a user's key, login, name, password and email for registration.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class cadastroUsuario
    {
        [Required]
        [Key]
        public int usuario { get; set; }

        [Required]
        public string login { get; set; }

        public string nome { get; set; }

        /// <summary>
        /// As with login, validation rejects a senha that is null, empty or only whitespace.
        /// </summary>
        [Required]
        public string senha { get; set; }


        public string email { get; set; }
    }
}
