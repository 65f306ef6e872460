/*
 * Carries a list of RespostaFuncao entries in FuncoesUsuario for part purchasing.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecConfiguracaoCompraPecasModel
    {
        public List<RespostaFuncao> FuncoesUsuario { get; set; }
    }
}
