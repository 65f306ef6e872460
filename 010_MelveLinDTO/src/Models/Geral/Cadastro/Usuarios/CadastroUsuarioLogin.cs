/*
 * Holds one user's login credentials, email and admin flag, keyed by Usuario.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class CadastroUsuarioLogin
    {
        [Required]
        [Key]
        public int Usuario { get; set; }

        /// <summary>
        /// Required strings fail validation when they are null, empty or only whitespace.
        /// </summary>
        [Required]
        public string Login { get; set; }

        [Required]
        public string Senha { get; set; }


        public string Email { get; set; }

        public bool Admin { get; set; }
    }
}
