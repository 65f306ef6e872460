/*
 * Holds a user's current password alongside the inherited Usuario. SenhaAtual has no column
 * mapping, is required, and is limited to 100 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaUsuarioClawVerificaSenhaModel : ScaUsuarioClawBaseModel
    {
        /// <summary>
        /// Senha Atual Usuario
        /// </summary>
        [Required(ErrorMessage = "O Senha Atual é obrigatório.")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        public string SenhaAtual { get; set; }
    }
}
