/*
 * Saves, lists and runs scheduled runs of the chart-of-accounts report, using a shared scheduling
 * module held in a field. GravaConfiguracao packs the filter parameters and the message body into
 * a scheduling record. It stamps the record with fixed button, form, menu and panel values and
 * saves it. If the stored schedule names a different button, it first throws an exception carrying
 * a yes/no dialog, unless the caller forces the change. ExecutaRelPlanoContas loads one schedule
 * by menu and counter, runs the report with the schedule's stored filter and returns that filter.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace MelveLin.Geral.Modulos.RelatoriosApollo
{
    public class AgendaRelPlanoContasModulo : BaseModulo
    {
        /// <summary>
        /// Scheduling module built with a null argument. Every method here except
        /// ExecutaRelPlanoContas reads or writes schedules through it.
        /// </summary>
        private GerAgendamentoBaseModulo modulo = new GerAgendamentoBaseModulo(null);
        public const int CodigoStatusWarning = 412;
        /// <summary>
        /// Status code sent with the exception that carries the yes/no dialog. Calling again with
        /// forcarAlteracaoDoMetodo true skips the check that raises it.
        /// </summary>
        public const int CodigoStatusConfirmationRequired = 208;

        public string GravaConfiguracao(AgendaRelPlanoContasModel parametrosAgendamento, bool forcarAlteracaoDoMetodo)
        {
            var agendamento = new GerAgendamentoModel(parametrosAgendamento);

            agendamento.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            agendamento.SetCorpoMensagem(parametrosAgendamento.TextoParaCorpoDaMensagem);

            if (!forcarAlteracaoDoMetodo)
            {
                // With no Contador there is no stored schedule to look up, so the button check is
                // skipped and the save goes ahead.
                if (parametrosAgendamento.Contador != null)
                {
                    var botaoAnterior = modulo.ObterBotao(-106035, (int)parametrosAgendamento.Contador);
                    // An empty stored button, or one that already names ExecutaRelPlanoContas,
                    // passes without asking.
                    if (!String.IsNullOrEmpty(botaoAnterior) && botaoAnterior != "ExecutaRelPlanoContas")
                    {
                        var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?");
                        throw new BeltaroException("Operação necessita de confirmação", "", null, CodigoStatusConfirmationRequired, "", dialog);
                    }
                }
            }

            // Assigned after the check, so a confirmed or forced save replaces whatever button the
            // schedule held before. The value matches the name of the execution method in this
            // class.
            agendamento.Botao = "ExecutaRelPlanoContas";
            agendamento.Formulario = "MelveLin.Geral.Modulos.RelatoriosApollo.AgendaRelPlanoContasModulo";
            agendamento.Menu = -106035;
            agendamento.Panel = "RelPlanoContasModel";

            return modulo.GravaAgendamento(agendamento);
        }

        public List<AgendaRelPlanoContasModel> ObterAgendamentosRelPlanoContas()
        {
            var agendamentos = modulo.ObterAgendamentos(-106035);
            var retorno = new List<AgendaRelPlanoContasModel>();

            foreach (var agendamento in agendamentos)
            {
                var agendaModulo = new AgendaRelPlanoContasModel(agendamento);

                retorno.Add(agendaModulo);
            }

            return retorno;
        }

        public AgendaRelPlanoContasModel ObterConfiguracaoAgendaConsultaAtendimento(int menu, int contador)
        {
            if (menu != -106035)
                throw new BeltaroException(
                    message: "Método disponível somente para Relatório de Plano de Contas",
                    detailedMessage: $"Menu inválido: {menu}",
                    stack: new StackTrace(true));

            var agendamentos = modulo.ObterAgendamentos(menu, contador);
            // Only a null result becomes the "counter unavailable" exception. Otherwise the first
            // returned schedule is used.
            if (agendamentos == null)
                throw new BeltaroException(
                    message: "Contador indisponível para Agendamento de Relatório de Plano de Contas",
                    detailedMessage: $"Contador inválido: {contador}",
                    stack: new StackTrace(true));

            return new AgendaRelPlanoContasModel(agendamentos[0]);
        }

        public RelPlanoContasModel ExecutaRelPlanoContas(int menu, int contador)
        {
            // This local shadows the scheduling field inside this method and holds the report
            // module instead.
            var modulo = new RelPlanoContasModulo();

            var agenda = ObterConfiguracaoAgendaConsultaAtendimento(menu, contador);
                        
            modulo.PostRelPlanoContas(agenda.ParametrosFiltro);

            // The caller receives the stored filter, not anything produced by PostRelPlanoContas.
            return agenda.ParametrosFiltro;

        }
    }
}
