/*
 * Settings for count entry: whether only uncounted items show, and the user's functions.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemConfiguracoesResult
    {
        public bool ExibeApenasItensSemContagem { get; set; }
        public List<RespostaFuncao> FuncoesUsuario { get; set; }
    }
}
