/*
 * Wraps the user's function list used to configure an inventory preview.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecConfiguracaoPreviaInventario
    {
        public List<RespostaFuncao> FuncoesUsuario { get; set; }
    }
}
