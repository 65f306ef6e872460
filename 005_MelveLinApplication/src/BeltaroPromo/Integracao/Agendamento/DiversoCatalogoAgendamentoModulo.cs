/*
 * Schedules and runs the miscellaneous catalog exports (channels, transaction types, stores,
 * payments and payment types) under menu -15375. Saving wraps the caller's
 * AgendamentoExportacaoCatalogoModel in a GerAgendamentoModel that points at this class and
 * AgendaExportacaoDiverso, and stores it through GerAgendamentoBaseModulo. Running reloads the
 * record and sends each requested export through DiversoCatalogoModulo. It keys the responses by
 * enum code and emails an HTML summary when GerRevendaModulo validates the sending settings.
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
    public class DiversoCatalogoAgendamentoModulo : BaseModulo
    {
        /// <summary>
        /// Always built with a null context; only DiversoCatalogoModulo receives the context given
        /// to this module.
        /// </summary>
        private readonly GerAgendamentoBaseModulo gerAgendamentoBaseModulo;
        private readonly DiversoCatalogoModulo diversoCatalogoModulo;
        private readonly GerRevendaModulo gerRevenda;

        public DiversoCatalogoAgendamentoModulo() : this(null)
        {

        }

        public DiversoCatalogoAgendamentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            gerAgendamentoBaseModulo = new GerAgendamentoBaseModulo(null);
            diversoCatalogoModulo = new DiversoCatalogoModulo(dbContext);
            gerRevenda = new GerRevendaModulo();
        }

        /// <summary>
        /// The filter becomes JSON and the message text becomes the body before any check. Existing
        /// records not forced to change are guarded against replacing a different stored method.
        /// </summary>
        public string GravaConfiguracaoAgendamento(AgendamentoExportacaoCatalogoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo)
        {
            var agendamentoModel = new GerAgendamentoModel(parametrosAgendamento);
            agendamentoModel.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            agendamentoModel.SetCorpoMensagem(parametrosAgendamento.TextoParaCorpoDaMensagem);
            
            // Only records that already have a Contador are checked; forcarAlteracaoDoMetodo true
            // bypasses the check.
            if (!forcarAlteracaoDoMetodo && parametrosAgendamento.Contador != null)
            {
                var metodoAnterior = gerAgendamentoBaseModulo.ObterBotao(-15375, (int)parametrosAgendamento.Contador);

                if (!string.IsNullOrEmpty(metodoAnterior) && metodoAnterior != "AgendaExportacaoDiverso")
                {
                    string mensagem = $"Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?";
                    var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);

                    // Code 208 with the yes/no dialog aborts the save. The caller repeats it with
                    // forcarAlteracaoDoMetodo true to confirm.
                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialog);
                }
            }

            // Botao equals the name of AgendaExportacaoDiverso and Formulario this class's full
            // name. -15375 is the only menu ObterConfiguracaoAgendaConsultaAtendimento and
            // ObterAgendamentos look up.
            agendamentoModel.Botao = "AgendaExportacaoDiverso";
            agendamentoModel.Formulario = "MelveLin.Application.BeltaroPromo.Integracao.Agendamento.DiversoCatalogoAgendamentoModulo";
            agendamentoModel.Menu = -15375;
            agendamentoModel.Panel = nameof(AgendamentoExportacaoCatalogoModel);

            return gerAgendamentoBaseModulo.GravaAgendamento(agendamentoModel);
        }

        /// <summary>
        /// Any menu but -15375 throws a 500 error, as does a null lookup result. Otherwise the
        /// first record returned is wrapped.
        /// </summary>
        public AgendamentoExportacaoCatalogoModel ObterConfiguracaoAgendaConsultaAtendimento(int menu, int contador)
        {
            if (menu != -15375)
            {
                BeltaroException beltaroException = new BeltaroException("Método disponível somente para Exportação de Cadastro de Diverso",
                    $"Menu inválido: {menu}", new System.Diagnostics.StackTrace(true), 500);
                throw beltaroException;
            }

            var agendamentos = gerAgendamentoBaseModulo.ObterAgendamentos(menu, contador);

            if (agendamentos == null)
            {
                BeltaroException beltaroException = new BeltaroException("Contador indisponível para Agendamento da Exportação de Cadastro de Diverso",
                   $"Contador inválido: {contador}", new System.Diagnostics.StackTrace(true), 500);
                throw beltaroException;
            }

            return new AgendamentoExportacaoCatalogoModel(agendamentos[0]);
        }

        /// <summary>
        /// Empresa, Revenda and Usuario from the saved filter form the one request every exporter
        /// receives. Example: TipoExportacao [Canais, Lojas] calls ExportarCanais and ExportarLojas
        /// and stores two results.
        /// </summary>
        public void AgendaExportacaoDiverso(int menu, int contador)
        {
            var agenda = ObterConfiguracaoAgendaConsultaAtendimento(menu, contador);

            var exportacaoBaseModel = new ExportacaoBaseRequest() { Empresa = agenda.ParametrosFiltro.Empresa, Revenda = agenda.ParametrosFiltro.Revenda, Usuario = agenda.ParametrosFiltro.Usuario };
            Dictionary<int, MelveLin.DTO.Models.BeltaroPromo.Response.BeltaroPromoResponseModel> retorno = new Dictionary<int, MelveLin.DTO.Models.BeltaroPromo.Response.BeltaroPromoResponseModel>();

            // Codes without a case are ignored. A repeated code throws ArgumentException from
            // Dictionary.Add, ending the run before the email.
            for (int i = 0; i < agenda.ParametrosFiltro.TipoExportacao.Length; i++)
            {
                switch ((ExportacaoDiversoCatalogoEnum)agenda.ParametrosFiltro.TipoExportacao[i])
                {
                    case ExportacaoDiversoCatalogoEnum.Canais:
                        retorno.Add((int)ExportacaoDiversoCatalogoEnum.Canais, diversoCatalogoModulo.ExportarCanais(exportacaoBaseModel));
                        break;
                    case ExportacaoDiversoCatalogoEnum.TipoTransacoes:
                        retorno.Add((int)ExportacaoDiversoCatalogoEnum.TipoTransacoes, diversoCatalogoModulo.ExportarTipoTransacoes(exportacaoBaseModel));
                        break;
                    case ExportacaoDiversoCatalogoEnum.Lojas:
                        retorno.Add((int)ExportacaoDiversoCatalogoEnum.Lojas, diversoCatalogoModulo.ExportarLojas(exportacaoBaseModel));
                        break;
                    case ExportacaoDiversoCatalogoEnum.Pagamentos:
                        retorno.Add((int)ExportacaoDiversoCatalogoEnum.Pagamentos, diversoCatalogoModulo.ExportarPagamentos(exportacaoBaseModel));
                        break;
                    case ExportacaoDiversoCatalogoEnum.TipoPagamentos:
                        retorno.Add((int)ExportacaoDiversoCatalogoEnum.TipoPagamentos, diversoCatalogoModulo.ExportarTipoPagamentos(exportacaoBaseModel));
                        break;
                }
            }

            // No email is attempted unless the empresa and revenda sending settings are valid.
            if (gerRevenda.ValidaDadosEnvioEmail(exportacaoBaseModel.Empresa, exportacaoBaseModel.Revenda))
            {
                _enviaEmail(agenda, retorno);
            }
        }

        /// <summary>
        /// Runs only with a non-empty EmailDestino. CorpoNoAssunto equal to 83 uses the message
        /// text as subject, otherwise the fixed one. The send result must mention both the address
        /// and "Email enviado"; anything else raises a 503 exception with that result as detail.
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
        /// Each export adds its enum description and its Detail.Detail text to msg, which then sits
        /// inside the HTML after the header, greeting and scheduled time.
        /// </summary>
        private string _corpoEmailAtendimento(AgendamentoExportacaoCatalogoModel agenda, Dictionary<int, MelveLin.DTO.Models.BeltaroPromo.Response.BeltaroPromoResponseModel> retorno)
        {
            var msg = new StringBuilder();

            foreach (int newExportacao in retorno.Keys) 
            {
                var item = retorno[newExportacao];
                msg.AppendLine($"{((ExportacaoDiversoCatalogoEnum)newExportacao).ObterDescricao()}:");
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
        /// Wraps every GerAgendamentoModel stored under menu -15375 as a catalog model.
        /// </summary>
        public List<AgendamentoExportacaoCatalogoModel> ObterAgendamentos()
        {
            var agendamentos = gerAgendamentoBaseModulo.ObterAgendamentos(-15375);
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
