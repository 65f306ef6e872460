/*
 * Settings for the inventory divergence screen: boutique stock flag and the user's functions.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecConfiguracaoDivergenciaInventarioModel
    {
        public bool ControlaEstoqueBoutique { get; set; }
        public List<RespostaFuncao> FuncoesUsuario { get; set; }
    }
}
