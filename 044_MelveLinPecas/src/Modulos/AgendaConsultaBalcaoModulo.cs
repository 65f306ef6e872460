using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Classe (módulo) de aplicação para gerenciamento de um agendamento para consulta de atendimentos.
    /// </summary>
    public class AgendaConsultaBalcaoModulo : BaseModulo
    {
        public const int CodigoStatusWarning = 412;
        public const int CodigoStatusConfirmationRequired = 208;

        readonly GerAgendamentoBaseModulo modulo = new(null);

        /// <summary>
        /// Realiza a gravação da nova configuração do agendamento.
        /// </summary>
        /// <param name="parametrosAgendamento">Parâmetros da configuração do agendamento.</param>
        /// <param name="forcarAlteracaoDoMetodo">Configura se o botão e formulário de execução serão forçados.</param>
        /// <param name="agendaCancelamento">True quando a configuração da Agenda Quebra A Receber é para o complemento "Cancelamento".</param>
        public string GravaConfiguracao(AgendaConsultaAtendimentoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo, bool agendaCancelamento)
        {
            if (agendaCancelamento)
            {
                // The cancellation mode needs a closing motive configured for the company and
                // branch. It fails with status 412 before anything is written.
                int? motivoCancelamento = PecParametroModulo.GetParametroMotivoEncerraAtendimento(parametrosAgendamento.Empresa, parametrosAgendamento.Revenda);

                if (motivoCancelamento == null)
                {
                    throw new BeltaroException("Motivo do Cancelamento Automático não foi informado nos parâmetros de peças aba <Atendimento>", statusCode: CodigoStatusWarning);
                }

                // This must be set before SetConfiguracaoJson serializes the filter. Otherwise the
                // stored configuration would not include all overdue records.
                parametrosAgendamento.ParametrosFiltro.TodosAtendimentosVencidos = true;
            }

            GerAgendamentoModel agendamento = new(parametrosAgendamento);

            // The filter is stored as JSON in the schedule, so it is saved exactly as it is at
            // this point.
            agendamento.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            agendamento.SetCorpoMensagem(parametrosAgendamento.TextoParaCorpoDaMensagem);

            // A schedule without a Contador is new and is saved without this check. Passing
            // forcarAlteracaoDoMetodo as true also skips it and overwrites the stored execution
            // method.
            if (!forcarAlteracaoDoMetodo && parametrosAgendamento.Contador != null) //Não é obrigatório confirmar a alteração do método (botão) e nem informar o contador.
            {
                var botaoExecucao = modulo.ObterBotao(-83095, (int)parametrosAgendamento.Contador);

                if (!string.IsNullOrEmpty(botaoExecucao)) //O agendamento que está sendo alterado possuí outra configuração de método (botão) de execução.
                {
                    // These names must match the Botao values assigned below. If either side is
                    // renamed, every existing schedule will ask for confirmation.
                    if ((agendaCancelamento && botaoExecucao != "ExecutaAgendaVendaPerdida")
                        || (!agendaCancelamento && botaoExecucao != "ExecutaConsultaBalcao"))
                    {
                        string messageBox = "Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?";
                        var dialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao(messageBox);

                        // Nothing has been saved at this point. The exception carries status 208
                        // and a yes/no dialog, so the save stops until it is called again with
                        // forcarAlteracaoDoMetodo set to true.
                        throw new BeltaroException("Operação necessita de confirmação", "", null, CodigoStatusConfirmationRequired, "", dialogConfirmation);
                    }
                }
            }

            if (agendaCancelamento)
            {
                agendamento.Botao = "ExecutaAgendaVendaPerdida";
                agendamento.Formulario = "MelveLin.Pecas.Compartilhado.Modulos.CompartilhadoPecasCRMModulo";
            }
            else
            {
                agendamento.Botao = "ExecutaConsultaBalcao";
                agendamento.Formulario = "MelveLin.Pecas.Modulos.AgendaConsultaBalcaoModulo";
            }

            // Both modes share menu -83095, the same value used to list and validate schedules
            // below. Changing it here without changing the others would hide saved schedules.
            agendamento.Menu = -83095;
            agendamento.Panel = "FiltroConsultaAtendimentoBalcaoModel";

            return modulo.GravaAgendamento(agendamento);
        }

        /// <summary>
        /// Obtém as configurações do agendamento de serviço do tipo "Consulta atendimento balcão".
        /// </summary>
        /// <returns>Uma lista de agendamentos.</returns>
        public List<AgendaConsultaAtendimentoModel> ObterAgendamentosDeConsultaAtendimento()
        {
            var agendamentos = modulo.ObterAgendamentos(menu: -83095);

            List<AgendaConsultaAtendimentoModel> atendimentos = new();

            // When no schedules exist, an empty list is returned.
            foreach (var agendamento in agendamentos)
            {
                AgendaConsultaAtendimentoModel agenda = new(agendamento);
                atendimentos.Add(agenda);
            }

            return atendimentos;
        }

        /// <inheritdoc cref="AgendaConsultaBalcaoModulo.ObterAgendamentosDeConsultaAtendimento"/>
        public AgendaConsultaAtendimentoModel ObterConfiguracaoAgendaConsultaAtendimento(int menu, int contador)
        {
            // Only menu -83095 is accepted, so this method cannot load schedules of other kinds.
            if (menu != -83095)
            {
                throw new BeltaroException("Método disponível somente para Consulta Atendimento Balcão", $"Menu inválido: {menu}",
                    new StackTrace(true), 500);
            }

            var agendamentos = modulo.ObterAgendamentos(menu: menu, contador: contador);

            if (agendamentos == null || agendamentos.Count == 0)
            {
                throw new BeltaroException("Contador indisponível para Agendamento de Consulta Atendimento Balcão",
                    $"Contador inválido: {contador}", new StackTrace(true), 500);
            }

            // When several records match, only the first one is used.
            return new AgendaConsultaAtendimentoModel(agendamentos[0]);
        }

        /// <summary>
        /// Busca os atendimentos em aberto, que estão sem atualização há dias configurados no parâmetro e envia o resultado via
        /// e-mail.
        /// </summary>
        /// <param name="menu">Menu do agendamento a ser processado</param>
        /// <param name="contador">Contador do agendamento a ser processado</param>
        /// <returns>Os atendimentos encontrados</returns>
        public List<PecConsultaAtendimentoBalcaoModel> ExecutaConsultaBalcao(int menu, int contador)
        {
            var agenda = ObterConfiguracaoAgendaConsultaAtendimento(menu, contador);

            // Details are always requested for the e-mailed run. The date base is the schedule's
            // DataProcessamento and may be null.
            var atendimentos = ObterAtendimentos(agenda.ParametrosFiltro, agenda.DataProcessamento, true);

            EnviaEmailAtendimentos(agenda, atendimentos);

            return atendimentos;
        }

        /// <summary>
        /// Obtém uma lista de Atendimentos em aberto, que estão sem atualização há dias configurados no parâmetro.
        /// </summary>
        /// <param name="parametrosFiltro">Parâmetros de filtro para consulta dos atendimentos</param>
        /// <param name="dataProcessamento">Data base para processamento dos filtros de data de abertura e atualização dos atendimentos.</param>
        /// <param name="consultarDetalhes">Indica se os detalhes dos atendimentos devem ser consultados</param>
        /// <returns>Uma lista de Atendimentos <see cref="PecConsultaAtendimentoBalcaoModel"/></returns>
        public List<PecConsultaAtendimentoBalcaoModel> ObterAtendimentos(
            FiltroConsultaAtendimentoBalcaoModel parametrosFiltro,
            DateTime? dataProcessamento,
            bool consultarDetalhes)
        {
            // This local variable shadows the scheduling field of the same name.
            var modulo = new PecConsultaAtendimentoBalcaoModulo();

            return modulo.GetConsultaAtendimentoBalcao(parametrosFiltro, dataProcessamento, consultarDetalhes);
        }

        /// <summary>
        /// Prepara o Corpo do e-mail (mensagem), envia e retorna mensagem de sucesso.
        /// </summary>
        /// <returns>Mensagem de sucesso</returns>
        private string EnviaEmailAtendimentos(AgendaConsultaAtendimentoModel agenda, List<PecConsultaAtendimentoBalcaoModel> atendimentos)
        {
            var geral = new GerRevendaModulo();

            var razaoSocial = geral.RetornaRazaoSocial(agenda.Empresa, agenda.Revenda);

            var corpoEmail = CorpoEmailAtendimento(agenda.TextoParaCorpoDaMensagem, atendimentos, razaoSocial);

            // When CorpoNoAssunto is 'S', the opening text is also used as the subject. Any other
            // value gives the fixed subject.
            string assunto = agenda.CorpoNoAssunto == 'S'
                ? agenda.TextoParaCorpoDaMensagem
                : "Consulta atendimento balcão";

            string retorno = geral.EnviaEmail(agenda.Empresa, agenda.Revenda, agenda.EmailDestino, assunto, corpoEmail);

            // Success is judged only by the text returned from EnviaEmail. It must mention the
            // destination address and "Email enviado". Any other text fails with status 503 and
            // the built body attached, and the search results are then not returned to the caller.
            if (retorno.Contains(agenda.EmailDestino) && retorno.Contains("Email enviado"))
            {
                return retorno;
            }
            else
            {
                throw new BeltaroException("Falha ao enviar o e-mail com o resultado da consulta atendimento balcão", retorno, null,
                    503, corpoEmail);
            }
        }

        /// <summary>
        /// Prepara o Corpo do e-mail
        /// </summary>
        /// <param name="textoInicial">Texto do início do e-mail</param>
        /// <returns>O Corpo do e-mail</returns>
        private string CorpoEmailAtendimento(string textoInicial, List<PecConsultaAtendimentoBalcaoModel> atendimentos, string razaoSocial)
        {
            StringBuilder emailBuilder = CNPUtils.MontaCabecalhoHtml();

            emailBuilder.Append("<p><span class=rvts4>Prezado(a) usuário,</span></p>");
            emailBuilder.Append("<p><span class=rvts4><br></span></p>");
            emailBuilder.Append($"<p><span class=rvts4>{textoInicial}</span></p>");
            emailBuilder.Append("<p><span class=rvts4><br></span></p>");

            // This uses the server's current date, not the schedule's DataProcessamento. The two
            // can differ, for example when a past date is reprocessed.
            string texto = "Segue abaixo os resultados da consulta na data de " + DateTime.Now.ToString("dd/MM/yyyy") + ".";
            emailBuilder.Append($"<p><span class=rvts4>{texto}</span></p>");

            emailBuilder.Append("<p><span class=rvts4><br></span></p>");

            foreach (var atendimento in atendimentos)
            {
                // Each record appears in the body as its own JSON text, one paragraph per record.
                // An empty result list leaves only the greeting and signature.
                texto = JsonConvert.SerializeObject(atendimento);
                emailBuilder.Append($"<p><span class=rvts4>{texto}</span></p>");
                emailBuilder.Append("<p><span class=rvts4><br></span></p>");
            }

            emailBuilder.Append("<p><span class=rvts4><br></span></p>");
            emailBuilder.Append($"<p><span class=rvts4>{razaoSocial}</span></p>");
            // The header from MontaCabecalhoHtml is closed here with the body tag only.
            emailBuilder.Append("</body>");

            return emailBuilder.ToString();
        }
    }
}
