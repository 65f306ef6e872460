/*
 * Schedules and runs client-catalog exports to Beltaro Promo under menu -15372.
 * GravaConfiguracaoAgendamento turns an AgendamentoExportacaoCatalogoModel into a
 * GerAgendamentoModel that names this class and its AgendaExportacaoCliente method, then saves it
 * through GerAgendamentoBaseModulo. AgendaExportacaoCliente loads that record back by menu and
 * counter and runs each export listed in ParametrosFiltro.TipoExportacao through
 * ClienteCatalogoModulo. It collects the responses by export code and mails an HTML summary when
 * GerRevendaModulo accepts the email settings.
 */
using MelveLin.DTO.Models.BeltaroPromo.Agenda;
using MelveLin.DTO.Models.BeltaroPromo.Request;
using MelveLin.ExceptionManager;
using MelveLin.Application.BeltaroPromo.Integracao.Catalogos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.Enums;
using System;
using System.Collections.Generic;
using System.Text;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.BeltaroPromo.Integracao.Agendamento
{
    public class ClienteCatalogoAgendamentoModulo : BaseModulo
    {
        /// <summary>
        /// Built with a null context whatever context this module receives; only the catalog module
        /// gets the caller's context.
        /// </summary>
        private readonly GerAgendamentoBaseModulo gerAgendamentoBaseModulo;
        private readonly ClienteCatalogoModulo clienteCatalogoModulo;
        private readonly GerRevendaModulo gerRevenda;

        /// <summary>
        /// Chains with a null context, so the catalog module is also created without one.
        /// </summary>
        public ClienteCatalogoAgendamentoModulo() : this(null)
        {

        }

        public ClienteCatalogoAgendamentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            gerAgendamentoBaseModulo = new GerAgendamentoBaseModulo(null);
            clienteCatalogoModulo = new ClienteCatalogoModulo(dbContext);
            gerRevenda = new GerRevendaModulo();
        }

        /// <summary>
        /// Copies the JSON filter and message body onto the record, then saves it and returns
        /// GravaAgendamento's string. An existing record that is not forced has its stored Botao
        /// checked first, so a schedule made for another process is not repointed without
        /// confirmation.
        /// </summary>
        public string GravaConfiguracaoAgendamento(AgendamentoExportacaoCatalogoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo)
        {
            var agendamentoModel = new GerAgendamentoModel(parametrosAgendamento);
            agendamentoModel.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            agendamentoModel.SetCorpoMensagem(parametrosAgendamento.TextoParaCorpoDaMensagem);

            // A new schedule has no Contador, so only edits reach this check; passing
            // forcarAlteracaoDoMetodo as true skips it.
            if (!forcarAlteracaoDoMetodo && parametrosAgendamento.Contador != null)
            {
                var metodoAnterior = gerAgendamentoBaseModulo.ObterBotao(-15372, (int)parametrosAgendamento.Contador);

                if (!string.IsNullOrEmpty(metodoAnterior) && metodoAnterior != "AgendaExportacaoCliente")
                {
                    string mensagem = $"Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?";
                    var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);

                    // Code 208 carries a yes/no dialog and stops the save; the same record gets
                    // past this point only on a new call with forcarAlteracaoDoMetodo true.
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
                }
            }

            // Botao matches the name of AgendaExportacaoCliente and Formulario the full name of
            // this class. Menu must stay -15372, the only menu both lookups below accept.
            agendamentoModel.Botao = "AgendaExportacaoCliente";
            agendamentoModel.Formulario = "MelveLin.Application.BeltaroPromo.Integracao.Agendamento.ClienteCatalogoAgendamentoModulo";
            agendamentoModel.Menu = -15372;
            agendamentoModel.Panel = nameof(AgendamentoExportacaoCatalogoModel);

            return gerAgendamentoBaseModulo.GravaAgendamento(agendamentoModel);
        }

        /// <summary>
        /// Rejects any menu other than -15372 with a 500 error. It fetches the records for menu and
        /// contador, throws 500 when the lookup returns null, and wraps the first record.
        /// </summary>
        public AgendamentoExportacaoCatalogoModel ObterConfiguracaoAgendaConsultaAtendimento(int menu, int contador)
        {
            if (menu != -15372)
            {
                BeltaroException beltaroException = new BeltaroException("Método disponível somente para Exportação de Cadastro de Cliente",
                    $"Menu inválido: {menu}", new System.Diagnostics.StackTrace(true), 500);
                throw beltaroException;
            }

            var agendamentos = gerAgendamentoBaseModulo.ObterAgendamentos(menu, contador);

            if (agendamentos == null)
            {
                BeltaroException beltaroException = new BeltaroException("Contador indisponível para Agendamento da Exportação de Cadastro de Cliente",
                   $"Contador inválido: {contador}", new System.Diagnostics.StackTrace(true), 500);
                throw beltaroException;
            }

            return new AgendamentoExportacaoCatalogoModel(agendamentos[0]);
        }

        /// <summary>
        /// Every exporter gets one shared request holding Empresa, Revenda and Usuario from the
        /// saved filter. Example: TipoExportacao [Estados, Clientes] calls ExportarEstados and
        /// ExportarClientes and leaves two entries in retorno.
        /// </summary>
        public void AgendaExportacaoCliente(int menu, int contador)
        {
            var agenda = ObterConfiguracaoAgendaConsultaAtendimento(menu, contador);

            var exportacaoBaseModel = new ExportacaoBaseRequest() { Empresa = agenda.ParametrosFiltro.Empresa, Revenda = agenda.ParametrosFiltro.Revenda, Usuario = agenda.ParametrosFiltro.Usuario };
            Dictionary<int, MelveLin.DTO.Models.BeltaroPromo.Response.BeltaroPromoResponseModel> retorno = new Dictionary<int, MelveLin.DTO.Models.BeltaroPromo.Response.BeltaroPromoResponseModel>();

            // A code with no matching case is skipped. A code listed twice makes Dictionary.Add
            // throw ArgumentException, so no email goes out for that run.
            for (int i = 0; i < agenda.ParametrosFiltro.TipoExportacao.Length; i++)
            {
                switch ((ExportacaoClienteCatalogoEnum)agenda.ParametrosFiltro.TipoExportacao[i])
                {
                    case ExportacaoClienteCatalogoEnum.Paises:
                        retorno.Add((int)ExportacaoClienteCatalogoEnum.Paises, clienteCatalogoModulo.ExportarPaises(exportacaoBaseModel));
                        break;
                    case ExportacaoClienteCatalogoEnum.Estados:
                        retorno.Add((int)ExportacaoClienteCatalogoEnum.Estados, clienteCatalogoModulo.ExportarEstados(exportacaoBaseModel));
                        break;
                    case ExportacaoClienteCatalogoEnum.Cidades:
                        retorno.Add((int)ExportacaoClienteCatalogoEnum.Cidades, clienteCatalogoModulo.ExportarCidade(exportacaoBaseModel).Result);
                        break;
                    case ExportacaoClienteCatalogoEnum.Generos:
                        retorno.Add((int)ExportacaoClienteCatalogoEnum.Generos, clienteCatalogoModulo.ExportarGenero(exportacaoBaseModel));
                        break;
                    case ExportacaoClienteCatalogoEnum.TipoIdentificacao:
                        retorno.Add((int)ExportacaoClienteCatalogoEnum.TipoIdentificacao, clienteCatalogoModulo.ExportarTipoIdentificacao(exportacaoBaseModel));
                        break;
                    case ExportacaoClienteCatalogoEnum.TipoCliente:
                        retorno.Add((int)ExportacaoClienteCatalogoEnum.TipoCliente, clienteCatalogoModulo.ExportarTipoCliente(exportacaoBaseModel));
                        break;
                    case ExportacaoClienteCatalogoEnum.Segmentos:
                        retorno.Add((int)ExportacaoClienteCatalogoEnum.Segmentos, clienteCatalogoModulo.ExportarSegmentos(exportacaoBaseModel).Result);
                        break;
                    case ExportacaoClienteCatalogoEnum.Clientes:
                        retorno.Add((int)ExportacaoClienteCatalogoEnum.Clientes, clienteCatalogoModulo.ExportarClientes(exportacaoBaseModel).Result);
                        break;
                }
            }

            // When the empresa and revenda email settings are not accepted, the run ends after the
            // exports with no notice.
            if (gerRevenda.ValidaDadosEnvioEmail(exportacaoBaseModel.Empresa, exportacaoBaseModel.Revenda))
            {
                _enviaEmail(agenda, retorno);
            }
        }

        /// <summary>
        /// Nothing is sent when EmailDestino is empty. The subject is TextoParaCorpoDaMensagem when
        /// CorpoNoAssunto equals 83, otherwise the fixed catalog subject. Success is judged from
        /// the returned text: it must contain both the destination address and "Email enviado", or
        /// a 503 exception carries that text as detail.
        /// </summary>
        private void _enviaEmail(AgendamentoExportacaoCatalogoModel agenda, Dictionary<int, MelveLin.DTO.Models.BeltaroPromo.Response.BeltaroPromoResponseModel> retorno)
        {
            if (!string.IsNullOrEmpty(agenda.EmailDestino))
            {
                var assunto = agenda.CorpoNoAssunto == 83 ? agenda.TextoParaCorpoDaMensagem : "Exportação de Catálogo";
                var corpoEmail = _corpoEmailAtendimento(agenda, retorno);

                var enviouEmail = gerRevenda.EnviaEmail(agenda.Empresa, agenda.Revenda, agenda.EmailDestino, assunto, corpoEmail);

                if (!enviouEmail.Contains(agenda.EmailDestino) || !enviouEmail.Contains("Email enviado"))
                {
                    BeltaroException beltaroException = new BeltaroException("Falha ao enviar o e-mail com a exportação de catálogos", enviouEmail, null, 503, agenda.TextoParaCorpoDaMensagem);
                    throw beltaroException;
                }
            }
        }

        /// <summary>
        /// Builds on the CNPUtils header with a greeting, the scheduled time and two lines per
        /// export: the enum description and then the response's Detail.Detail. Example: a
        /// HoraGeracao at 14:30 prints as "14:30:00" through TimeSpan.ToString.
        /// </summary>
        private string _corpoEmailAtendimento(AgendamentoExportacaoCatalogoModel agenda, Dictionary<int, MelveLin.DTO.Models.BeltaroPromo.Response.BeltaroPromoResponseModel> retorno)
        {
            var msg = new StringBuilder();

            foreach (int newExportacao in retorno.Keys)
            {
                var item = retorno[newExportacao];
                msg.AppendLine($"{((ExportacaoClienteCatalogoEnum)newExportacao).ObterDescricao()}:");
                msg.AppendLine($"Detalhes: {item.Detail.Detail}");
            }

            var sb = CNPUtils.MontaCabecalhoHtml();

            sb.Append("<p>Prezado(a) usuário</p>");
            sb.Append("<p><br></p>");
            sb.Append($"<p><span class=rvts4>O agendamento programado para as {agenda.HoraGeracao.TimeOfDay.ToString()} de Catálogo(s) para o Beltaro Promo, foi realizado com sucesso. Segue o resultado de cada exportação:</span></p>");
            sb.Append($"<p><span class=rvts4>{msg.ToString()}</span></p>");
            sb.Append("<p><span class=rvts4><br></span></p>");

            return sb.ToString();
        }

        /// <summary>
        /// Lists the schedules saved under menu -15372, wrapping each GerAgendamentoModel in the
        /// catalog model.
        /// </summary>
        public List<AgendamentoExportacaoCatalogoModel> ObterAgendamentos()
        {
            var agendamentos = gerAgendamentoBaseModulo.ObterAgendamentos(-15372);
            var gerAgendamento = new List<AgendamentoExportacaoCatalogoModel>();

            foreach (GerAgendamentoModel gerAgendamentoJob in agendamentos)
            {
                var agendamento = new AgendamentoExportacaoCatalogoModel(gerAgendamentoJob);
                gerAgendamento.Add(agendamento);
            }

            return gerAgendamento;
        }
    }
}
