/*
 * Saves, reloads and runs scheduled exports of parts catalog data to Beltaro Promo.
 * GravaConfiguracaoAgendamento stores a schedule tagged with the button name
 * "AgendaExportacaoPeca", this class's full name and the parts export menu number.
 * AgendaExportacaoPeca reloads that schedule through ObterConfiguracaoAgendaConsultaAtendimento,
 * runs each selected export on the catalog module and keeps one response per export type. If the
 * dealer's e-mail data validates, _enviaEmail sends an HTML summary built by
 * _corpoEmailAtendimento from those responses. ObterAgendamentos lists every saved schedule for
 * the parts export menu.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.BeltaroPromo.Agenda;
using MelveLin.DTO.Models.BeltaroPromo.Request;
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
    /// Módulo para configuração e agendamento de cadastro de peça para o Beltaro Promo
    /// </summary>
    public class PecaCatalogoAgendamentoModulo : BaseModulo
    {
        /// <summary>
        /// Reads and writes the stored schedule records, looked up by menu number and counter; used
        /// for saving, single lookup and listing.
        /// </summary>
        private readonly GerAgendamentoBaseModulo gerAgendamentoBaseModulo;

        /// <summary>
        /// Performs the actual exports whose responses are gathered and mailed.
        /// </summary>
        private readonly MelveLin.Application.BeltaroPromo.Integracao.Catalogos.PecaCatalogoModulo pecaCatalogoModulo;
        /// <summary>
        /// Validates the dealer's e-mail data and sends the result e-mail.
        /// </summary>
        private readonly GerRevendaModulo gerRevenda;

        /// <summary>
        /// Construtor base
        /// </summary>
        public PecaCatalogoAgendamentoModulo() : this(null) { }


        /// <summary>
        /// Construtor com db contexto
        /// </summary>
        public PecaCatalogoAgendamentoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // The scheduling and dealer modules are created without the db context; only the
            // catalog module receives it, which is null when the parameterless constructor is
            // used.
            gerAgendamentoBaseModulo = new GerAgendamentoBaseModulo();
            pecaCatalogoModulo = new Catalogos.PecaCatalogoModulo(dbContext);
            gerRevenda = new GerRevendaModulo();
        }

        /// <summary>
        /// Método para gravar as configurações de Agendamento de Exportação de Peça
        /// </summary>
        /// <param name="parametrosAgendamento">Parâmetros para gravação</param>
        /// <param name="forcarAlteracaoDoMetodo">Uma vez que o contador for passado, indica que um agendamento já existe. Este atributo indica que o método deve ser alterado para o implementado atualmente</param>
        /// <returns>Sucesso se executado com sucesso</returns>
        public string GravaConfiguracaoAgendamento(AgendamentoExportacaoCatalogoModel parametrosAgendamento, bool forcarAlteracaoDoMetodo)
        {
            // The filter parameters are stored as JSON and the message text as the body, so the
            // saved schedule carries everything AgendaExportacaoPeca later reads back.
            var agenda = new GerAgendamentoModel(parametrosAgendamento);
            agenda.SetConfiguracaoJson(parametrosAgendamento.ParametrosFiltro);
            agenda.SetCorpoMensagem(parametrosAgendamento.TextoParaCorpoDaMensagem);

            // A non-null Contador means an existing schedule is being updated;
            // forcarAlteracaoDoMetodo true skips the button check so the caller can resend after
            // the user confirms.
            if (!forcarAlteracaoDoMetodo && parametrosAgendamento.Contador != null)
            {
                var botao = gerAgendamentoBaseModulo.ObterBotao((int)BotoesExportacaoCatalogoEnum.ExportacaoPecaCatalogo, (int)parametrosAgendamento.Contador);
                // An empty button name, or one already equal to this module's, passes; a schedule
                // stored under any other button name stops here until the call is repeated with
                // forcarAlteracaoDoMetodo true.
                if (!string.IsNullOrEmpty(botao) && botao != "AgendaExportacaoPeca")
                {
                    var perguntaConfirmacao = "Essa agenda originalmente executava outro processo. Você tem certeza que deseja atualizar o método a ser executado?";
                    var perguntaConfirmacaoModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao(perguntaConfirmacao, null, null);
                    // The exception carries the yes/no question model, and throwing here aborts
                    // before GravaAgendamento, so nothing is written.
                    throw new BeltaroException($"Operação necessita de confirmação", "", null, 208, "", perguntaConfirmacaoModel);
                }
            }

            // Set after the check and overwriting whatever the request held, so every schedule
            // saved here points back to this class and its export method.
            agenda.Botao = "AgendaExportacaoPeca";
            agenda.Formulario = "MelveLin.Application.BeltaroPromo.Integracao.Agendamento.PecaCatalogoAgendamentoModulo";
            agenda.Menu = (int)BotoesExportacaoCatalogoEnum.ExportacaoPecaCatalogo;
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
            // Rejects any menu other than parts export before querying.
            if (menu != (int)BotoesExportacaoCatalogoEnum.ExportacaoPecaCatalogo) throw new BeltaroException("Método disponível somente para Exportação de Cadastro de Peça", $"Menu inválido: {menu}");
            var agendamentosEncontrados = gerAgendamentoBaseModulo.ObterAgendamentos(menu: menu, contador: contador);
            // Only a null result is rejected; when records are found, the first one is returned.
            if (agendamentosEncontrados == null) throw new BeltaroException("Contador indisponível para Agendamento da Exportação de Cadastro de Peça", $"Contador inválido: {contador}");
            return new AgendamentoExportacaoCatalogoModel(agendamentosEncontrados[0]);
        }


        /// <summary>
        /// Invcocado pelo processo de agendamento para execução do processo
        /// </summary>
        public void AgendaExportacaoPeca(int menu, int contador)
        {
            // Reloading repeats the menu check, so a wrong menu number throws before any export
            // runs.
            var agenda = ObterConfiguracaoAgendaConsultaAtendimento(menu, contador);

            // Company, dealer and user from the stored filter are the only values passed to each
            // export.
            ExportacaoBaseRequest baseData = new ExportacaoBaseRequest()
            {
                Empresa = agenda.ParametrosFiltro.Empresa,
                Revenda = agenda.ParametrosFiltro.Revenda,
                Usuario = agenda.ParametrosFiltro.Usuario
            };

            // Keyed by the export type's integer value; a type listed twice in TipoExportacao
            // makes Add throw, ending the run before any e-mail is sent.
            Dictionary<int, BeltaroPromoResponseModel> retorno = new Dictionary<int, BeltaroPromoResponseModel>();

            // Exports run one after another in the order stored in TipoExportacao; values matching
            // no listed type fall to default and add no entry.
            for (int i = 0; i < agenda.ParametrosFiltro.TipoExportacao.Length; i++)
            {
                switch ((ExportacaoPecaCatalogoEnum)agenda.ParametrosFiltro.TipoExportacao[i])
                {
                    case ExportacaoPecaCatalogoEnum.Departamento:
                        retorno.Add((int)ExportacaoPecaCatalogoEnum.Departamento, pecaCatalogoModulo.ExportarDepartamentos(baseData));
                        break;
                    case ExportacaoPecaCatalogoEnum.Marca:
                        retorno.Add((int)ExportacaoPecaCatalogoEnum.Marca, pecaCatalogoModulo.ExportarMarcas(baseData));
                        break;
                    case ExportacaoPecaCatalogoEnum.Familia:
                        retorno.Add((int)ExportacaoPecaCatalogoEnum.Familia, pecaCatalogoModulo.ExportarFamilias(baseData));
                        break;
                    case ExportacaoPecaCatalogoEnum.Categoria:
                        retorno.Add((int)ExportacaoPecaCatalogoEnum.Categoria, pecaCatalogoModulo.ExportarCategorias(baseData));
                        break;
                    case ExportacaoPecaCatalogoEnum.Fornecedor:
                        retorno.Add((int)ExportacaoPecaCatalogoEnum.Fornecedor, pecaCatalogoModulo.ExportarFornecedores(baseData));
                        break;
                    case ExportacaoPecaCatalogoEnum.Peca:
                        // The parts export returns a task; .Result blocks until it finishes, so
                        // the loop stays sequential and its failure surfaces here wrapped in an
                        // AggregateException.
                        retorno.Add((int)ExportacaoPecaCatalogoEnum.Peca, pecaCatalogoModulo.ExportarPecas(baseData).Result);
                        break;
                    default: continue;
                }
            }

            // When validation fails no e-mail is attempted, but the exports above have already
            // run.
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

                // With CorpoNoAssunto 'S' the schedule's message text becomes the subject; any
                // other value gives the fixed subject.
                var assunto = agenda.CorpoNoAssunto == 'S' ? agenda.TextoParaCorpoDaMensagem : $"Exportação de Catálogo";
                var mensagemHTML = _corpoEmailAtendimento(agenda, retorno);

                var retornoEnvio = gerRevenda.EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    mensagemHTML
                );

                // Success is judged from the text reply, which must contain both the destination
                // address and "Email enviado"; a reply missing either one throws.
                if (!retornoEnvio.Contains(agenda.EmailDestino) || !retornoEnvio.Contains("Email enviado"))
                {
                    throw new BeltaroException("Falha ao enviar o e-mail com a exportação de catálogos", retornoEnvio, null, 500, agenda.TextoParaCorpoDaMensagem);
                }
            }
        }

        /// <summary>
        /// Builds a description line and a details line for each collected response, then wraps
        /// them in the HTML header returned by CNPUtils.
        /// </summary>
        private string _corpoEmailAtendimento(AgendamentoExportacaoCatalogoModel agenda, Dictionary<int, BeltaroPromoResponseModel> retorno)
        {
            StringBuilder mensagem = new StringBuilder();

            foreach (var keyValuePair in retorno)
            {
                var type = (ExportacaoPecaCatalogoEnum)keyValuePair.Key;
                var response = keyValuePair.Value;
                mensagem.AppendLine($"{type.ObterDescricao()}:");
                // Reads response.Detail.Detail, so each stored response needs a non-null Detail.
                mensagem.AppendLine($"Detalhes: {response.Detail.Detail}");
            }

            StringBuilder msgHtml = CNPUtils.MontaCabecalhoHtml();
            msgHtml.Append("<p>Prezado(a) usuário</p>");
            msgHtml.Append("<p><br></p>");
            // Only the time-of-day part of HoraGeracao is printed, e.g. 14:30:00 for a schedule at
            // 2:30 PM.
            msgHtml.Append($"<p><span class=rvts4>O agendamento programado para as {agenda.HoraGeracao.TimeOfDay.ToString()} de Catálogo(s) para o Beltaro Promo, foi realizado com sucesso. Segue o resultado de cada exportação:</span></p>");
            // The lines from the loop go into one span; their breaks are plain newlines, not br
            // tags.
            msgHtml.Append($"<p><span class=rvts4>{mensagem.ToString()}</span></p>");
            msgHtml.Append($"<p><span class=rvts4><br></span></p>");

            return msgHtml.ToString();
        }

        /// <summary>
        /// Retorna uma lista de agendamentos salvos para exportação 
        /// </summary>
        public List<AgendamentoExportacaoCatalogoModel> ObterAgendamentos()
        {
            // Filters by menu only, so schedules under every counter of the parts export menu are
            // returned.
            var agendamentosEncontrados = this.gerAgendamentoBaseModulo.ObterAgendamentos(menu: (int)BotoesExportacaoCatalogoEnum.ExportacaoPecaCatalogo);

            List<AgendamentoExportacaoCatalogoModel> agendamentos = new List<AgendamentoExportacaoCatalogoModel>();
            // Each record is converted with the same constructor used when loading a single
            // schedule.
            foreach (var agenda in agendamentosEncontrados)
            {
                var model = new AgendamentoExportacaoCatalogoModel(agenda);
                agendamentos.Add(model);
            }
            return agendamentos;
        }
    }
}
