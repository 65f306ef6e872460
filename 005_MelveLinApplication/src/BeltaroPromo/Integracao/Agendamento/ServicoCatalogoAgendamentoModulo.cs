/*
 * Saves, reloads and runs scheduled exports of service catalog data to Beltaro Promo.
 * GravaConfiguracaoAgendamento stores a schedule tagged with the button name
 * "AgendaExportacaoServico", this class's full name and the service export menu number.
 * AgendaExportacaoServico reloads that schedule through
 * ObterConfiguracaoAgendaConsultaAtendimento, runs each selected export on the service catalog
 * module and keeps one response per export type. If the dealer's e-mail data validates,
 * _enviaEmail sends an HTML summary built by _corpoEmailAtendimento from those responses.
 * ObterAgendamentos lists every saved schedule for the service export menu.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.BeltaroPromo.Agenda;
using MelveLin.DTO.Models.BeltaroPromo.Response;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System.Text;
using static MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo;

namespace MelveLin.Application.BeltaroPromo.Integracao.Agendamento
{
    /// <summary>
    /// Módulo para configuração e agendamento de cadastro de serviço para o Beltaro Promo
    /// </summary>
    public class ServicoCatalogoAgendamentoModulo : BaseModulo
    {
        /// <summary>
        /// Reads and writes the stored schedule records, looked up by menu number and counter.
        /// </summary>
        private readonly GerAgendamentoBaseModulo gerAgendamentoBaseModulo;

        /// <summary>
        /// Performs the service, category, family, brand and model exports whose responses are
        /// mailed.
        /// </summary>
        private readonly MelveLin.Application.BeltaroPromo.Integracao.Catalogos.ServicoCatalogoModulo servicoCatalogoModulo;
        /// <summary>
        /// Validates the dealer's e-mail data and sends the result e-mail.
        /// </summary>
        private readonly GerRevendaModulo gerRevenda;

        /// <summary>
        /// Construtor base
        /// </summary>
        public ServicoCatalogoAgendamentoModulo() : this(null) { }


        /// <summary>
        /// Construtor com db contexto
        /// </summary>
        public ServicoCatalogoAgendamentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Only the service catalog module receives the db context; with the parameterless
            // constructor that context is null.
            gerAgendamentoBaseModulo = new GerAgendamentoBaseModulo();
            servicoCatalogoModulo = new Catalogos.ServicoCatalogoModulo(dbContext);
            gerRevenda = new GerRevendaModulo();
        }

        /// <summary>
        /// Método para gravar as configurações de Agendamento de Exportação de Serviço
        /// </summary>
        /// <param name="parametrosAgendamento">Parâmetros para gravação</param>
        /// <param name="forcarAlteracaoDoMetodo">Uma vez que o contador for passado, indica que um agendamento já existe. Este atributo indica que o método deve ser alterado para o implementado atualmente</param>
        /// <returns>Sucesso se executado com sucesso</returns>
        public string GravaConfiguracaoAgendamento(AgendamentoExportacaoCatalogoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo)
        {
            // Filter parameters are stored as JSON and the message text as the body, so
            // AgendaExportacaoServico can rebuild its filter from the saved record.
            var agenda = new GerAgendamentoModel(parametrosAgendamento);
            agenda.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            agenda.SetCorpoMensagem(parametrosAgendamento.TextoParaCorpoDaMensagem);

            // The button check applies only when updating an existing schedule (non-null Contador)
            // and forcarAlteracaoDoMetodo is false.
            if (!forcarAlteracaoDoMetodo && parametrosAgendamento.Contador != null)
            {
                var botao = gerAgendamentoBaseModulo.ObterBotao((int)BotoesExportacaoCatalogoEnum.ExportacaoServicoCatalogo, (int)parametrosAgendamento.Contador);
                // A schedule saved under a different, non-empty button name needs confirmation; an
                // empty name or "AgendaExportacaoServico" passes straight through.
                if (!string.IsNullOrEmpty(botao) && botao != "AgendaExportacaoServico")
                {
                    var perguntaConfirmacao = "Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?";
                    var perguntaConfirmacaoModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao(perguntaConfirmacao, null, null);
                    // Throwing with the yes/no question model stops the save before anything is
                    // written; the caller repeats with forcarAlteracaoDoMetodo true to proceed.
                    throw new BeltaroException($"Operação necessita de confirmação", "", null, 208, "", perguntaConfirmacaoModel);
                }
            }

            // These overwrite the request's values after the check, binding the saved schedule to
            // this class, its export method and the service menu.
            agenda.Botao = "AgendaExportacaoServico";
            agenda.Formulario = "MelveLin.Application.BeltaroPromo.Integracao.Agendamento.ServicoCatalogoAgendamentoModulo";
            agenda.Menu = (int)BotoesExportacaoCatalogoEnum.ExportacaoServicoCatalogo;
            agenda.Panel = "AgendamentoExportacaoCatalogoModel";

            return gerAgendamentoBaseModulo.GravaAgendamento(agenda);
        }

        /// <summary>
        /// Método para resgatar configurações de um agendamento a partir do Menu
        /// </summary>
        /// <param name="menu">Número correspondente ao módulo que está sendo solicitada a configuração de agendamento</param>
        /// <param name="contador">Número do contador da configuração de Agendamento de Consulta de Atendimento</param>
        /// <returns>Configuração de Agendamento de Consulta de Atendimento</returns>
        public AgendamentoExportacaoCatalogoModel ObterConfiguracaoAgendaConsultaAtendimento(int menu, int contador)
        {
            // Rejects any menu other than service export before querying.
            if (menu != (int)BotoesExportacaoCatalogoEnum.ExportacaoServicoCatalogo) throw new BeltaroException("Método disponível somente para Exportação de Cadastro de Serviço", $"Menu inválido: {menu}");
            var agendamentosEncontrados = gerAgendamentoBaseModulo.ObterAgendamentos(menu: menu, contador: contador);
            // Only a null result is rejected; when records are found, the first one is returned.
            if (agendamentosEncontrados == null) throw new BeltaroException("Contador indisponível para Agendamento da Exportação de Cadastro de Serviço", $"Contador inválido: {contador}");
            return new AgendamentoExportacaoCatalogoModel(agendamentosEncontrados[0]);
        }


        /// <summary>
        /// Invcocado pelo processo de agendamento para execução do processo
        /// </summary>
        public void AgendaExportacaoServico(int menu, int contador)
        {
            // The menu check inside this call throws before any export when the number does not
            // match.
            var agenda = ObterConfiguracaoAgendaConsultaAtendimento(menu, contador);

            // Only company, dealer and user from the stored filter reach the exports.
            var baseData = new DTO.Models.BeltaroPromo.Request.ExportacaoBaseRequest()
            {
                Empresa = agenda.ParametrosFiltro.Empresa,
                Revenda = agenda.ParametrosFiltro.Revenda,
                Usuario = agenda.ParametrosFiltro.Usuario
            };

            // Keyed by the export type's integer value, so a type repeated in TipoExportacao makes
            // Add throw and no e-mail is sent.
            Dictionary<int, BeltaroPromoResponseModel> retorno = new Dictionary<int, BeltaroPromoResponseModel>();

            // Exports run sequentially in the stored order; unknown values hit default and are
            // skipped with no entry.
            for (int i = 0; i < agenda.ParametrosFiltro.TipoExportacao.Length; i++)
            {
                switch ((ExportacaoServicoCatalogoEnum)agenda.ParametrosFiltro.TipoExportacao[i])
                {
                    case ExportacaoServicoCatalogoEnum.Servico:
                        // ExportarServicos returns a task; .Result blocks until it completes, and
                        // a failure surfaces wrapped in an AggregateException.
                        retorno.Add((int)ExportacaoServicoCatalogoEnum.Servico, servicoCatalogoModulo.ExportarServicos(baseData).Result);
                        break;
                    case ExportacaoServicoCatalogoEnum.Categoria:
                        retorno.Add((int)ExportacaoServicoCatalogoEnum.Categoria, servicoCatalogoModulo.ExportarCategorias(baseData));
                        break;
                    case ExportacaoServicoCatalogoEnum.Familia:
                        retorno.Add((int)ExportacaoServicoCatalogoEnum.Familia, servicoCatalogoModulo.ExportarFamilias(baseData));
                        break;
                    case ExportacaoServicoCatalogoEnum.Marca:
                        retorno.Add((int)ExportacaoServicoCatalogoEnum.Marca, servicoCatalogoModulo.ExportarMarcas(baseData));
                        break;
                    case ExportacaoServicoCatalogoEnum.Modelo:
                        // Like the service export, the model export returns a task and is awaited
                        // by blocking on .Result.
                        retorno.Add((int)ExportacaoServicoCatalogoEnum.Modelo, servicoCatalogoModulo.ExportarModelos(baseData).Result);
                        break;
                    default: continue;
                }
            }

            // A failed validation skips the e-mail only; the exports have already completed.
            if (gerRevenda.ValidaDadosEnvioEmail(baseData.Empresa, baseData.Revenda))
            {
                _enviaEmail(agenda, retorno);
            }
        }

        private void _enviaEmail(AgendamentoExportacaoCatalogoModel agenda, Dictionary<int, BeltaroPromoResponseModel> retorno)
        {
            // No destination address means no e-mail and no error.
            if (!string.IsNullOrEmpty(agenda.EmailDestino))
            {

                // The message text is the subject only when CorpoNoAssunto is 'S'; otherwise the
                // fixed subject is used.
                var assunto = agenda.CorpoNoAssunto == 'S' ? agenda.TextoParaCorpoDaMensagem : $"Exportação de Catálogo";
                var mensagemHTML = _corpoEmailAtendimento(agenda, retorno);

                var retornoEnvio = gerRevenda.EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    mensagemHTML
                );

                // The send reply must mention both the destination address and "Email enviado";
                // otherwise the exception carries the reply text.
                if (!retornoEnvio.Contains(agenda.EmailDestino) || !retornoEnvio.Contains("Email enviado"))
                {
                    throw new BeltaroException("Falha ao enviar o e-mail com a exportação de catálogos", retornoEnvio, null, 503, agenda.TextoParaCorpoDaMensagem);
                }
            }
        }

        /// <summary>
        /// Produces two text lines per collected response, a type description and its details,
        /// inside the HTML header from CNPUtils.
        /// </summary>
        private string _corpoEmailAtendimento(AgendamentoExportacaoCatalogoModel agenda, Dictionary<int, BeltaroPromoResponseModel> retorno)
        {
            StringBuilder mensagem = new StringBuilder();

            foreach (var keyValuePair in retorno)
            {
                var type = (ExportacaoServicoCatalogoEnum)keyValuePair.Key;
                var response = keyValuePair.Value;
                mensagem.AppendLine($"{type.ObterDescricao()}:");
                // Dereferences response.Detail, so every stored response needs a non-null Detail.
                mensagem.AppendLine($"Detalhes: {response.Detail.Detail}");
            }

            StringBuilder msgHtml = CNPUtils.MontaCabecalhoHtml();
            msgHtml.Append("<p>Prezado(a) usuário</p>");
            msgHtml.Append("<p><br></p>");
            // TimeOfDay keeps only the clock time of HoraGeracao, e.g. 08:00:00 for a morning run.
            msgHtml.Append($"<p><span class=rvts4>O agendamento programado para as {agenda.HoraGeracao.TimeOfDay.ToString()} de Catálogo(s) para o Beltaro Promo, foi realizado com sucesso. Segue o resultado de cada exportação:</span></p>");
            // All result lines share one span, separated by plain newlines rather than br tags.
            msgHtml.Append($"<p><span class=rvts4>{mensagem.ToString()}</span></p>");
            msgHtml.Append($"<p><span class=rvts4><br></span></p>");

            return msgHtml.ToString();
        }

        /// <summary>
        /// Retorna uma lista de agendamentos salvos para exportação 
        /// </summary>
        public List<AgendamentoExportacaoCatalogoModel> ObterAgendamentos()
        {
            // Every counter saved under the service export menu is included.
            var agendamentosEncontrados = this.gerAgendamentoBaseModulo.ObterAgendamentos(menu: (int)BotoesExportacaoCatalogoEnum.ExportacaoServicoCatalogo);

            List<AgendamentoExportacaoCatalogoModel> agendamentos = new List<AgendamentoExportacaoCatalogoModel>();
            foreach (var agenda in agendamentosEncontrados)
            {
                // Uses the same model constructor as the single-schedule lookup.
                var model = new AgendamentoExportacaoCatalogoModel(agenda);
                agendamentos.Add(model);
            }
            return agendamentos;
        }
    }
}
