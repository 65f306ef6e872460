/*
 * Input for creating a Claw user: the inherited Usuario plus required UsuarioClaw and SenhaClaw,
 * each mapped to a column and at most 100 characters. ConfirmarSenha has no column mapping and is
 * not required, so it may be left out. The creation and change dates of the full model are not
 * part of this type.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaUsuarioClawCriaUsuarioModel : ScaUsuarioClawBaseModel
    {
        /// <summary>
        /// Usuario Claw
        /// </summary>
        [Required(ErrorMessage = "O Usuario Claw é obrigatório.")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("USUARIO_CLAW")]
        public string UsuarioClaw { get; set; }

        /// <summary>
        /// Senha Claw
        /// </summary>
        [Required(ErrorMessage = "O Senha Claw é obrigatório.")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        [Column("SENHA_CLAW")]
        public string SenhaClaw { get; set; }

        /// <summary>
        /// Confirmar Senha
        /// </summary>
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres.")]
        public string ConfirmarSenha { get; set; }
    }
}
