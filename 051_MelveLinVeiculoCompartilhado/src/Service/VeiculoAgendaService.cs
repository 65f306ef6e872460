/*
 * Builds a spreadsheet of vehicle proposals for a scheduled job, saves it to disk and e-mails it
 * to a configured address. ExecutarAgendamentosProposta drives each run: it loads the schedule
 * record, and that record's ParametrosFiltro feeds the proposal search. The search result becomes
 * a list of cells (a header row, then one row per proposal), which is rendered into workbook
 * content, written to the schedule's directory and finally mailed. ObterAgendamentos and
 * GravaConfiguracaoAgendamento read and store schedule records under the same menu constant, and
 * the stored record names the button, form and panel that point back here. The cell-building
 * helpers share no state; they only append to the list they receive.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Excel;
using MelveLin.VeiculoCompartilhado.Modulo;
using MimeKit;
using System;
using System.Collections.Generic;

namespace MelveLin.VeiculoCompartilhado.Service
{
    public class VeiculoAgendaService
    {
        /// <summary>
        /// Pattern for the date cells in the proposal rows: day 7 of month 9 is written as "07/09/"
        /// followed by the four-digit year.
        /// </summary>
        private const string formatoDataDiaMesAno = "dd/MM/yyyy";
        /// <summary>
        /// Equals the full name of this class; it is stored as the Formulario of the schedule
        /// record written by GravaConfiguracaoAgendamento.
        /// </summary>
        private const string FORMULARIO_NAMESPACE = "MelveLin.VeiculoCompartilhado.Service.VeiculoAgendaService";
        /// <summary>
        /// Menu identifier under which ObterAgendamentos lists schedules and
        /// GravaConfiguracaoAgendamento stores them; ExecutarAgendamentosProposta instead receives
        /// its menu from the caller.
        /// </summary>
        private const int MENU_INTEGRACOES = -93450;

        /// <summary>
        /// Equals the name of ExecutarAgendamentosProposta and is stored as the Botao of the
        /// schedule record; renaming that method without changing this value makes the two differ.
        /// </summary>
        private const string BOTAO_METODO_PROPOSTA = "ExecutarAgendamentosProposta";
        /// <summary>
        /// Equals the name of the filter type ProcurarPropostasRequest and is stored as the Panel
        /// of the schedule record, so renaming that type leaves this value behind.
        /// </summary>
        private const string PANEL_MODEL_PROPOSTA = "ProcurarPropostasRequest";

        /// <summary>
        /// Shared module instance, used only by ExecutarAgendamentosProposta; the other two public
        /// methods build their own GerAgendamentoBaseModulo with a null argument.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo(null);

        /// <summary>
        /// Executa os agendamentos das propostas do MelveLin
        /// </summary>
        /// <param name="menu">Identificador do menu do agendamento</param>
        public void ExecutarAgendamentosProposta(int menu, int contador)
        {
            // Loads the schedule for this menu and counter, typed so that ParametrosFiltro is a
            // ProcurarPropostasRequest; the same record also supplies the output directory, the
            // e-mail settings and the company and dealer codes used when sending.
            var agendamento = agendamentoModulo.ObterAgendamentosMelveLin<ProcurarPropostasRequest>(menu, contador);

            var excelGerado = GeraPlanilhaExcel(agendamento.ParametrosFiltro);

            // The file is written before the e-mail is attempted, so a missing address or a failed
            // send still leaves the spreadsheet saved in the schedule's directory while the
            // exception propagates to the caller.
            FileUtils.SalvaArquivo(agendamento.Diretorio, excelGerado.nomeArquivo, excelGerado.arquivoExcel);

            // Throws BeltaroException if the schedule has no destination address or if the send
            // result is not recognised as a success.
            EnviarEmailProposta(agendamento, excelGerado);
        }

        /// <summary>
        /// Obtem a lista de agendamentos de proposta
        /// </summary>
        public List<MelveLinGerAgendamentosModel<T>> ObterAgendamentos<T>() where T : class
        {
            // Passes null as the counter, unlike ExecutarAgendamentosProposta, which forwards the
            // counter it received.
            return new GerAgendamentoBaseModulo(null).ObterAgendamentosMelveLin<T>(MENU_INTEGRACOES, null);
        }

        /// <summary>
        /// Gravação de configurações do agendamento de propostas de veículos
        /// </summary>
        /// <param name="parametrosAgendamento">Informações do agendamento</param>
        /// <returns>Mensagem de retorno da gravação</returns>
        public string GravaConfiguracaoAgendamento<T>(MelveLinGerAgendamentosModel<T> parametrosAgendamento, bool? forcarAlteracaoDoMetodo) where T : class
        {
            // The menu model ties the stored schedule to this service: the fixed menu, this
            // class's name as the form, the execution method's name as the button and the filter
            // type's name as the panel. forcarAlteracaoDoMetodo is passed through unchanged, and
            // the returned message comes from the module.
            return new GerAgendamentoBaseModulo(null).GravaAgendamentoMelveLin(parametrosAgendamento, new MelveLinGerAgendamentoMenuModel()
            {
                Menu = MENU_INTEGRACOES,
                Botao = BOTAO_METODO_PROPOSTA,
                Formulario = FORMULARIO_NAMESPACE,
                Panel = PANEL_MODEL_PROPOSTA
            }, forcarAlteracaoDoMetodo);
        }

        #region Propostas

        /// <summary>
        /// Produces the file name and the workbook content together, so the caller can save and
        /// attach the same pair.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcel(ProcurarPropostasRequest filtros)
        {
            // The name carries the local date of the run, so a run on day 7 of month 9 gives
            // PropostaVeiculo07_09_ followed by the year and .xlsx; every run on the same day
            // yields the same name.
            string nomeArquivo = "PropostaVeiculo" + DateTime.Now.ToString("dd_MM_yyyy") + ".xlsx";

            // GerarPlanilhaColunasProposta runs the proposal search and builds every cell before
            // GerarArquivo renders them, so the database search happens inside this call.
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = nomeArquivo,
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaColunasProposta(filtros, nomeArquivo), true)
            };
        }

        private PlanilhaExcel GerarPlanilhaColunasProposta(ProcurarPropostasRequest filtros, string nomeArquivo)
        {
            // Runs the search with the schedule's filters; a null result is tolerated below and
            // yields a sheet that holds only the header row.
            var dadosProposta = MontaDadosProposta(filtros);

            var celulas = new List<InformacaoPlanilha>();

            // The header is added first so it occupies row 1; LinhasProposta starts its data at
            // row 2 and relies on that.
            CabecalhoColunasProposta(ref celulas);

            if (dadosProposta != null)
            {
                LinhasProposta(ref celulas, dadosProposta);
            }

            // The file name is also used as the name of the sheet model.
            var planilhaModel = new PlanilhaModel(nomeArquivo, celulas);

            return new PlanilhaExcel(ExcelFileExtension.Xlsx, planilhaModel);
        }

        /// <summary>
        /// A new PropostaGeralModulo is created on each call, and its search result is returned
        /// unchanged.
        /// </summary>
        private ProcurarPropostasResult MontaDadosProposta(ProcurarPropostasRequest filtros)
        {
            PropostaGeralModulo propostaModulo = new PropostaGeralModulo();

            return propostaModulo.ProcurarPropostas(filtros);
        }

        /// <summary>
        /// Writes 52 column titles into row 1 with the header style and true as the last argument,
        /// which the data cells set to false. Each column number here must match the one in
        /// LinhasProposta, so inserting a column means renumbering both methods from that point on.
        /// </summary>
        private void CabecalhoColunasProposta(ref List<InformacaoPlanilha> Celulas)
        {
            int linha = 1;

            Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Header, "Firm Order", true));

            Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Header, "Ficha", true));

            Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Header, "Emp", true));

            Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Header, "Rev", true));

            Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Header, "Prop.", true));

            Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Header, "Valor", true));

            Celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Header, "Família", true));

            Celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Header, "Modelo", true));

            Celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Header, "N/U", true));

            Celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Header, "Cliente", true));

            Celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Header, "CPF/CNPJ", true));

            Celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Header, "Veículo", true));

            Celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.Header, "Vendedor", true));

            Celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.Header, "Emissão", true));

            Celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.Header, "Venda", true));

            Celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.Header, "Sit.", true));

            Celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.Header, "Usuário Aprovação", true));

            Celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.Header, "Aprov. Ger.", true));

            Celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.Header, "Aprov. Fin.", true));

            Celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.Header, "Usuário Canc.", true));

            Celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.Header, "Cancelam", true));

            Celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.Header, "Pedido", true));

            Celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.Header, "Opcionais", true));

            Celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.Header, "Banco Pedido", true));

            Celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.Header, "Cor Externa", true));

            Celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.Header, "Cor Interna", true));

            Celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.Header, "Observação", true));

            Celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.Header, "Chassi", true));

            Celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.Header, "Placa", true));

            Celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.Header, "Custo Contabil (265)", true));

            Celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.Header, "Preco Público", true));

            Celulas.Add(new InformacaoPlanilha(linha, 32, ExcelStyle.Header, "Valor Desconto", true));

            Celulas.Add(new InformacaoPlanilha(linha, 33, ExcelStyle.Header, "% Desconto", true));

            Celulas.Add(new InformacaoPlanilha(linha, 34, ExcelStyle.Header, "Vlr. Desconto VD", true));

            Celulas.Add(new InformacaoPlanilha(linha, 35, ExcelStyle.Header, "% Desconto VD", true));

            Celulas.Add(new InformacaoPlanilha(linha, 36, ExcelStyle.Header, "Vlr. Comissão", true));

            Celulas.Add(new InformacaoPlanilha(linha, 37, ExcelStyle.Header, "% Comissão", true));

            Celulas.Add(new InformacaoPlanilha(linha, 38, ExcelStyle.Header, "Cortesia", true));

            Celulas.Add(new InformacaoPlanilha(linha, 39, ExcelStyle.Header, "Nro. Processo", true));

            Celulas.Add(new InformacaoPlanilha(linha, 40, ExcelStyle.Header, "Segmento", true));

            Celulas.Add(new InformacaoPlanilha(linha, 41, ExcelStyle.Header, "Nro. NF", true));

            Celulas.Add(new InformacaoPlanilha(linha, 42, ExcelStyle.Header, "Data da Baixa", true));

            Celulas.Add(new InformacaoPlanilha(linha, 43, ExcelStyle.Header, "Data Recebimento", true));

            Celulas.Add(new InformacaoPlanilha(linha, 44, ExcelStyle.Header, "Data Entrega", true));

            Celulas.Add(new InformacaoPlanilha(linha, 45, ExcelStyle.Header, "Data Crédito", true));

            Celulas.Add(new InformacaoPlanilha(linha, 46, ExcelStyle.Header, "Observação 1", true));

            Celulas.Add(new InformacaoPlanilha(linha, 47, ExcelStyle.Header, "Observação 2", true));

            Celulas.Add(new InformacaoPlanilha(linha, 48, ExcelStyle.Header, "Id. Negociação DDX", true));

            Celulas.Add(new InformacaoPlanilha(linha, 49, ExcelStyle.Header, "Sit. Veículo", true));

            Celulas.Add(new InformacaoPlanilha(linha, 50, ExcelStyle.Header, "Dias Proposta", true));

            Celulas.Add(new InformacaoPlanilha(linha, 51, ExcelStyle.Header, "ID Integração", true));

            Celulas.Add(new InformacaoPlanilha(linha, 52, ExcelStyle.Header, "Observação Interna", true));
        }

        /// <summary>
        /// Writes one row per proposal, with 52 cells each, in the same column order as the header.
        /// ConsultaPropostas must not be null, or the foreach throws; an empty list leaves only the
        /// header row.
        /// </summary>
        private void LinhasProposta(ref List<InformacaoPlanilha> Celulas, ProcurarPropostasResult Dados)
        {
            // Data starts under the header: the first proposal goes to row 2, the third to row 4,
            // and N proposals end at row N + 1.
            int linha = 2;

            foreach (var item in Dados.ConsultaPropostas)
            {
                Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Default, item.FirmOrder, false));

                Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Default, item.Ficha, false));

                Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Default, item.Empresa, false));

                Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Default, item.Revenda, false));

                Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Default, item.Proposta, false));

                Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Default, item.Pagamentos, false));

                Celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Default, item.DesFamilia, false));

                Celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Default, item.DesModelo, false));

                Celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Default, item.NovoUsado, false));

                Celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Default, item.Nome, false));

                Celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Default, item.Cpfcnpj, false));

                Celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Default, item.Veiculo, false));

                Celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.Default, item.NomeVendedor, false));

                // The emission date is formatted directly, while the other dates use ?., so a
                // missing value produces a null cell text instead of an exception.
                Celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.Default, item.DtaEmissao.ToString(formatoDataDiaMesAno), false));

                Celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.Default, item.DtaVenda?.ToString(formatoDataDiaMesAno), false));

                Celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.Default, item.DesSituacao, false));

                Celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.Default, item.UsuGerencial, false));

                Celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.Default, item.DtaAprGerencial?.ToString(formatoDataDiaMesAno), false));

                Celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.Default, item.DtaAprFinanceira?.ToString(formatoDataDiaMesAno), false));

                Celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.Default, item.UsuCancelamento, false));

                Celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.Default, item.DtaCancelamento?.ToString(formatoDataDiaMesAno), false));

                Celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.Default, item.Pedido, false));

                Celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.Default, item.Opcionais, false));

                Celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.Default, item.BancoPedido, false));

                Celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.Default, item.DesCor, false));

                Celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.Default, item.DesCorInterna, false));

                Celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.Default, item.Comentarios, false));

                Celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.Default, item.Chassi, false));

                Celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.Default, item.Placa, false));

                Celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.Default, item.ValCustoContabil, false));

                Celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.Default, item.PrcPublicoVD1, false));

                Celulas.Add(new InformacaoPlanilha(linha, 32, ExcelStyle.Default, item.ValDesconto, false));

                // From here through the courtesy column, the numeric values are turned into text
                // with their type's default ToString and no explicit format, unlike the date
                // columns.
                Celulas.Add(new InformacaoPlanilha(linha, 33, ExcelStyle.Default, item.PerDesconto.ToString(), false));

                Celulas.Add(new InformacaoPlanilha(linha, 34, ExcelStyle.Default, item.VlrDescontoVd.ToString(), false));

                Celulas.Add(new InformacaoPlanilha(linha, 35, ExcelStyle.Default, item.PerDescontoVd.ToString(), false));

                Celulas.Add(new InformacaoPlanilha(linha, 36, ExcelStyle.Default, item.VlrComissaoVd.ToString(), false));

                Celulas.Add(new InformacaoPlanilha(linha, 37, ExcelStyle.Default, item.PerComissaoVd.ToString(), false));

                Celulas.Add(new InformacaoPlanilha(linha, 38, ExcelStyle.Default, item.VlrCortesiaVd.ToString(), false));

                Celulas.Add(new InformacaoPlanilha(linha, 39, ExcelStyle.Default, item.NroProcessoVd, false));

                Celulas.Add(new InformacaoPlanilha(linha, 40, ExcelStyle.Default, item.DesSegmento, false));

                Celulas.Add(new InformacaoPlanilha(linha, 41, ExcelStyle.Default, item.NroNotaf, false));

                Celulas.Add(new InformacaoPlanilha(linha, 42, ExcelStyle.Default, item.DtaBaixaVd?.ToString(formatoDataDiaMesAno), false));

                Celulas.Add(new InformacaoPlanilha(linha, 43, ExcelStyle.Default, item.DtaEntregaVd?.ToString(formatoDataDiaMesAno), false));

                Celulas.Add(new InformacaoPlanilha(linha, 44, ExcelStyle.Default, item.DtaEntregaVd?.ToString(formatoDataDiaMesAno), false));

                Celulas.Add(new InformacaoPlanilha(linha, 45, ExcelStyle.Default, item.DtaCreditoVd?.ToString(formatoDataDiaMesAno), false));

                Celulas.Add(new InformacaoPlanilha(linha, 46, ExcelStyle.Default, item.Observacao1Vd, false));

                Celulas.Add(new InformacaoPlanilha(linha, 47, ExcelStyle.Default, item.Observacao2Vd, false));

                Celulas.Add(new InformacaoPlanilha(linha, 48, ExcelStyle.Default, item.IdNegociacao, false));

                Celulas.Add(new InformacaoPlanilha(linha, 49, ExcelStyle.Default, item.SituacaoVeiculo, false));

                Celulas.Add(new InformacaoPlanilha(linha, 50, ExcelStyle.Default, item.DiasProposta, false));

                Celulas.Add(new InformacaoPlanilha(linha, 51, ExcelStyle.Default, item.IdIntegracao, false));

                Celulas.Add(new InformacaoPlanilha(linha, 52, ExcelStyle.Default, item.ObservacaoInterna, false));

                // The row advances only after all 52 cells are added, so each proposal keeps all
                // of its cells on one row.
                linha++;
            }
        }

        /// <summary>
        /// Sends the saved workbook as an attachment to the schedule's destination address and
        /// turns any non-success into a BeltaroException with HTTP code 503.
        /// </summary>
        private void EnviarEmailProposta(MelveLinGerAgendamentosModel<ProcurarPropostasRequest> agenda, RetornaPlanilhaExcel excel)
        {
            if (!string.IsNullOrEmpty(agenda.EmailDestino))
            {
                // When CorpoNoAssunto is 'S', the message text is used as the subject too; any
                // other value, including lowercase 's', gives the fixed subject. The body is the
                // message text in both cases.
                string assunto = agenda.CorpoNoAssunto == 'S' ? agenda.TextoParaCorpoDaMensagem : "Processo Agendamento Proposta de Veículos";

                // The company and dealer codes from the schedule are passed to the sender; the
                // attachment is the same content that was saved to disk, and the mail is sent as
                // plain text rather than HTML.
                string enviarEmail = new GerRevendaModulo().EnviaEmail(agenda.Empresa, agenda.Revenda, agenda.EmailDestino,
                    subject: assunto, body: agenda.TextoParaCorpoDaMensagem,
                    nomeArquivo: excel.nomeArquivo, isHtml: false, fileStream: excel.arquivoExcel, fileContentType: new ContentType("application", "xlsx"));

                // Success is judged only from the returned string, which must contain both the
                // destination address and "Email enviado". A reply naming the address after "Email
                // enviado" passes, while a reply lacking either part fails.
                if (!enviarEmail.Contains(agenda.EmailDestino) || !enviarEmail.Contains("Email enviado"))
                {
                    // The sender's reply goes into descricaoProcessamento and the message text
                    // into body, so both reach whoever handles the exception.
                    throw new BeltaroException(message: "Falha ao enviar o e-mail", descricaoProcessamento: enviarEmail,
                        stackTrace: null, httpErrorCode: 503, body: agenda.TextoParaCorpoDaMensagem);
                }
            }
            else
            {
                // A null or empty destination address is treated as an error rather than a skipped
                // send, so a schedule with no address fails on every run even though its file has
                // already been saved.
                throw new BeltaroException(message: "Email não configurado.", descricaoProcessamento: null,
                        stackTrace: null, httpErrorCode: 503, body: null);
            }
        }

        #endregion
    }
}
