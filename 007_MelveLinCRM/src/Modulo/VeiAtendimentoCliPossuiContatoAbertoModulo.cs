/*
 * Returns a text describing a client's open contact when the company and resale parameters turn on
 * per-client contact blocking, and an empty string otherwise. It checks a function permission
 * first, then reads two yes/no parameters. It then finds the department's identification and uses
 * it to search the contact status.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils.Enums;

namespace MelveLin.CRM.Modulo
{
    public class VeiAtendimentoCliPossuiContatoAbertoModulo
    {
        public string PossuiContatoAberto(int empresa, int revenda, int cliente, int departamento, int usuario)
        {
            CacParametroModulo modulo = new CacParametroModulo();
            GerDepartamentoModulo moduloGerDepartamento = new GerDepartamentoModulo();
            CacContatoModulo moduloGerContato = new CacContatoModulo();
            FuncoesGerais geral = new FuncoesGerais();
            bool funcBloqueioPesquisaClienteAtend = false;
            bool funcPesqContatoOutrasRev = false;
            string mensagem = string.Empty;

            // Without the permission it throws with code 500, before any parameter is read.
            if (!geral.PermissaoFuncao(usuario, 579, null))
                throw new MelveLin.ExceptionManager.BeltaroException("Usuário não possui permissão para executar a função.", null, 500);

            CacParametroBloqueioPesquisaContatoModel parametroBloqueioPesquisaContatoCRM = modulo.ObterRegistroCacParametroModulo(empresa, revenda);

            // When there is no parameter row, both flags stay false and the method returns an
            // empty string.
            if (parametroBloqueioPesquisaContatoCRM != null)
            {
                funcBloqueioPesquisaClienteAtend = parametroBloqueioPesquisaContatoCRM.BloqueioContatoPorCliente.ToString() == EnumSimNao.Sim.ObterDescricao();
                funcPesqContatoOutrasRev = parametroBloqueioPesquisaContatoCRM.PesqContatoOutrasRev.ToString() == EnumSimNao.Sim.ObterDescricao();
            }

            if (funcBloqueioPesquisaClienteAtend)
            {
                // An unknown department falls back to a new model, so the search runs with that
                // model's default Identificacao.
                GerDepartamentoModelOfi departamentoModel = moduloGerDepartamento.GetGerDepartamento(empresa, revenda, departamento) ?? new GerDepartamentoModelOfi();

                CacStatusContatoUsuarioModel pesquisaContato = moduloGerContato.ObterStatusContato(empresa, revenda, cliente, departamentoModel.Identificacao, funcPesqContatoOutrasRev);

                if (pesquisaContato != null)
                {
                    // The verbatim string keeps its line breaks and indentation in the message.
                    // Resale is appended only when cross-resale search is on, and status only when
                    // a status description exists.
                    mensagem = $@"Contato [{pesquisaContato.Contato}] 
                                  Data/Hora [{pesquisaContato.DataContato}] 
                                  Usuário [{pesquisaContato.Login}]";

                    mensagem += funcPesqContatoOutrasRev ? $" Revenda [{pesquisaContato.Revenda}]" : string.Empty;
                    mensagem += !string.IsNullOrEmpty(pesquisaContato.DesStatusContato) ? " Status [" + pesquisaContato.DesStatusContato + "]" : string.Empty;
                }
            }

            return mensagem;
        }
    }
}
