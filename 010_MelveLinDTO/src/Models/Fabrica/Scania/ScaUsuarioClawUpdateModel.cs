/*
 * Builds a Claw user update that holds the original Usuario beside the new values. The structure
 * class instead carries name and password without dates, plus a separate confirmation object.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaUsuarioClawUpdateModel : ScaUsuarioClawModel
    {
        public int OriginalUsuario { get; set; }

        /// <summary>
        /// Copies every field from registroBase and only Usuario from registroOriginal. Example:
        /// moving user 12 to 15 gives OriginalUsuario 12 and Usuario 15.
        /// </summary>
        public ScaUsuarioClawUpdateModel(ScaUsuarioClawModel registroBase, ScaUsuarioClawBaseModel registroOriginal)
        {
            OriginalUsuario = registroOriginal.Usuario;
            Usuario = registroBase.Usuario;
            UsuarioClaw = registroBase.UsuarioClaw;
            SenhaClaw = registroBase.SenhaClaw;
            DtaCriacao = registroBase.DtaCriacao;
            DtaAlteracao = registroBase.DtaAlteracao;
        }
    }

    public class ScaUsuarioClawEstruturaUpdateClawModel
    {
        public ScaUsuarioClawUpdateUsuarioModel NovosDadosRegistro { get; set; }
        public ScaUsuarioClawBaseModel IdentificadorRegistro { get; set; }
        public ScaUsuarioClawConfirmarSenhaModel VerificacaoSenha { get; set; }
    }
}
