/*
 * Change request for a Claw user: the inherited Usuario plus required UsuarioClaw and SenhaClaw of
 * up to 100 characters each, with no dates. It is the type of NovosDadosRegistro in
 * ScaUsuarioClawEstruturaUpdateClawModel.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Required also rejects an empty string here.
    /// </summary>
    public class ScaUsuarioClawUpdateUsuarioModel : ScaUsuarioClawBaseModel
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
    }
}
