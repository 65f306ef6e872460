/*
 * Login is required, rejecting null, empty or whitespace-only text, and capped at 15 characters;
 * Nome is optional but capped at 40.
 */
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Geral
{
    public class UsuarioParcialRequest
    {
        [Required(ErrorMessage = "Usuário deve ser informado")]
        [MaxLength(15, ErrorMessage = "Tamanho máximo de 15 caracteres")]
        public string Login { get; set; }

        [MaxLength(40, ErrorMessage = "Tamanho máximo de 40 caracteres")]
        public string Nome { get; set; }
    }
}
