/*
 * Carries a password confirmation of at most 100 characters. It is not required, so null passes,
 * and {0} and {1} become the member name and 100.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaUsuarioClawConfirmarSenhaModel
    {
        /// <summary>
        /// Confirmar Senha
        /// </summary>
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        public string ConfirmarSenha { get; set; }
    }
}
