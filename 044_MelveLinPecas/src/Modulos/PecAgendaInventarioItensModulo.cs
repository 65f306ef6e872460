/*
 * Lists and saves scheduled runs of the item inventory report through GerAgendamentoBaseModulo.
 * Both methods use the same menu number and button name "ExecutaInventarioItens". Because of that,
 * schedules saved by GravarAgendaProcesso are the ones ObterListaAgendaProcessos returns, each
 * wrapped in a PecAgendaInventarioItensModel.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.BeltaroAutoIntegrador;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public class PecAgendaInventarioItensModulo
    {
        public static List<PecAgendaInventarioItensModel> ObterListaAgendaProcessos()
        {
            var agendamentos = new GerAgendamentoBaseModulo(null).ObterAgendamentos(-84280, null, "ExecutaInventarioItens");

            // One model is built per schedule returned, so an empty schedule result yields an
            // empty list rather than null.
            List<PecAgendaInventarioItensModel> agendas = new List<PecAgendaInventarioItensModel>();

            foreach (var agendamento in agendamentos)
            {
                agendas.Add(new PecAgendaInventarioItensModel(agendamento));
            }

            return agendas;
        }

        public static string GravarAgendaProcesso(PecAgendaInventarioItensModel parametros, bool forcarAlteracaoDoMetodo)
        {
            var gerAgendamentoBaseModulo = new GerAgendamentoBaseModulo(null);

            var agendamento = new GerAgendamentoModel(parametros)
            {
                Menu = -84280,
                Botao = "ExecutaInventarioItens",
                Panel = nameof(RelInventarioItensModel),
                Formulario = "MelveLin.Pecas.Modulos.PecAgendaInventarioItensModulo",

            };

            // The report filter is stored as JSON typed as RelInventarioItensModel, matching the
            // Panel name set above, and the message body is kept with the schedule.
            agendamento.SetConfiguracaoJson<RelInventarioItensModel>(parametros.ParametrosFiltro);
            agendamento.SetCorpoMensagem(parametros.TextoParaCorpoDaMensagem);

            // Only an existing schedule (Contador set) is checked, and only when the change is not
            // forced. If the button stored for it under the other menu number is non-empty and not
            // "ExecutaInventarioVeiculos", saving stops with a code 208 exception carrying a
            // yes/no question. Passing forcarAlteracaoDoMetodo as true skips this check.
            if (forcarAlteracaoDoMetodo == false && parametros.Contador != null)
            {
                var botaoAlterado = gerAgendamentoBaseModulo.ObterBotao(-84290, parametros.Contador.Value);

                if (!string.IsNullOrEmpty(botaoAlterado))
                    if (botaoAlterado != "ExecutaInventarioVeiculos")
                    {
                        var perguntaConfirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?");
                        throw new ExceptionManager.BeltaroException("Operação necessita de confirmação", "", null, 208, "", perguntaConfirmacao);
                    }
            }

            return gerAgendamentoBaseModulo.GravaAgendamento(agendamento);
        }
    }
}
