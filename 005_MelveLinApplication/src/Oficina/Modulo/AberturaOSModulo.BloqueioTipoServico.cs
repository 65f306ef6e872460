/*
 * Checks whether the service order's service type is blocked by turning the numeric code from
 * funcoesGeraisOficina.BloqueioTipoServico into a reason appended to Mensagem and a false result.
 */
using MelveLin.Infra.Modulos;
using System.Data.Common;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulo.Checklist;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AberturaOSModulo : BaseModulo, IAberturaOSModulo
    {
        public bool BloqueioPorTipoServico(int Empresa, int Revenda, int UsuarioLogado, long Contato, int CategoriaOS, ref string Mensagem, string TipoOS = "", DbTransaction conexao = null)
        {
            var ret = true;

            // The remaining arguments are fixed at -1, 0, 0, an empty string and false, so only
            // the caller's identifiers, category, TipoOS and transaction change the outcome.
            var BloqueioTipoServico = funcoesGeraisOficina.BloqueioTipoServico(Empresa, Revenda, Contato, UsuarioLogado, CategoriaOS, -1, 0, 0, "", TipoOS, false, conexao);

            // Codes 1, 2 and 3 each block with their own message; any other code, such as 0,
            // leaves ret true and Mensagem unchanged.
            if (BloqueioTipoServico == 1)
            {
                // Appending with a leading newline keeps text already in the by-ref Mensagem, so
                // reasons from earlier checks add up.
                Mensagem += "\nPara utilizar o tipo de serviço é necessário autorização. Monte um orçamento e envie para aprovação.";
                ret = false;
            }

            if (BloqueioTipoServico == 2)
            {
                Mensagem += "\nValor superior ao permitido para a categoria. Monte um orçamento e envie para aprovação.";
                ret = false;
            }

            if (BloqueioTipoServico == 3)
            {
                Mensagem += "\nAtendimento possui orçamento não aprovado.";
                ret = false;
            }

            return ret;
        }
    }
}
