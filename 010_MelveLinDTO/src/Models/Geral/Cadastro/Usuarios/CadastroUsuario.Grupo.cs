/*
 * Carries a user's key together with an optional group number, the group name, the login and the
 * user name.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class CadastroUsuario
    {
        [Required]
        [Key]
        public int usuario { get; set; }
        /// <summary>
        /// Null means no group number was supplied.
        /// </summary>
        public int? grupo { get; set; }
        public string nomeGrupo { get; set; }
        public string login { get; set; }
        public string nomeUsuario { get; set; }
    }
}
