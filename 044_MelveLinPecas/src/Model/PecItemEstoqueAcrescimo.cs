/*
 * Adds two permission checks to the inherited stock item model; both ask the user module about the
 * inherited Usuario.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;

namespace MelveLin.Pecas.Model
{
    public class PecItemEstoqueAcrescimo : PecItemEstoqueAcrescimoDescontoModel
    {
        public bool PermiteAlterarPrecoEmPromocao()
        {
            // Grants the change only when the lookup answers exactly "S"; any other value denies
            // it.
            return UsuariosModulo.VerificaFuncao(Usuario, 55).UsuarioPossuiFuncao == "S";
        }

        public double MaximoDescontoPermitido()
        {
            return UsuariosModulo.MaximoPercentualDescontoUsuario(Usuario);
        }
    }
}
