/*
 * Cancels a previously imported authorized sale from a base64 NF-e cancellation event inside one
 * database transaction. ImportarNota deserializes the event, loads the revenda parameters from the
 * event CNPJ, runs the cancellation check on the key and looks up the authorized header; an
 * unknown key rolls back and answers 404. ExecutarCancelamentoNotaFiscal then gates the
 * cancellation on header data and accounting checks, marks the note cancelled and triggers the
 * financial cancellation. ProcessarCancelamentoProdutos then reverses stock according to the
 * note's fulfillment transaction type. Success commits; any exception inside the try rolls back,
 * is logged with the key and is rethrown as a 500.
 */
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Models;
using MelveLin.Faturamento.Models.Belrorix.procNFe;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Application.Fulfillment
{
    public class NotaFulfillmentVendaCancService : NotaFiscalFulfillmentServiceBase
    {
        public NotaFulfillmentVendaCancService()
            : this(null)
        { }

        public NotaFulfillmentVendaCancService(IMelveLinDbContext _dbContext): base(_dbContext)
        {
            // DescricaoContato supplies the operation name used in the error log text of
            // ImportarNota's catch block.
            this.DescricaoContato = EnumListaOperacoesFulfillment.CANCELAMENTO_VENDA_AUTORIZADA.ObterDescricao();
        }

        public override FulfillmentRespostaApi ImportarNota(string xmlContent, string TipoNota)
        {
            // The event is parsed before the transaction opens; a decode or deserialization error
            // is raised by CarregarNotaFiscalCancelada as a 500 and never reaches the rollback
            // below.
            var notaFiscal = this.CarregarNotaFiscalCancelada(xmlContent);
            var transaction = this.DbContext.BeginTrasaction();

            try
            {
                PecParametroModel parametros = this.CarregarParametrosDeRevendaParaNotaCancelada(notaFiscal);
                // The event's ChNFe is the key of the note being cancelled; it is used for
                // logging, the cancellation check and the header lookup.
                logFulfillmentModulo.CarregaModuloLog(xmlContent, notaFiscal.Evento.InfEvento.ChNFe, EnumListaOperacoesFulfillment.CANCELAMENTO_VENDA_AUTORIZADA, parametros);

                this.VerificarNotaCancelada(notaFiscal.Evento.InfEvento.ChNFe);

                // An unknown key returns 404 without throwing, so the open transaction is rolled
                // back before returning.
                FatMovimentoNfeCapaBaseModel capaNotaFiscal = this.BuscarNFeAutorizadaPorChave(notaFiscal.Evento.InfEvento.ChNFe);
                if (capaNotaFiscal != null)
                {
                    this.ExecutarCancelamentoNotaFiscal(notaFiscal, capaNotaFiscal, transaction);
                }
                else
                {
                    this.DbContext.RollbackTransaction(transaction);
                    return new FulfillmentRespostaApi(404, "Nota com chave " + notaFiscal.Evento.InfEvento.ChNFe + " não encontrada para cancelamento");
                }

                // Stock reversal runs after the status update and shares its transaction, so an
                // insufficient-stock or unknown-type failure here also undoes the status change on
                // rollback.
                ProcessarCancelamentoProdutos(capaNotaFiscal, parametros, transaction);
                this.DbContext.CommitTransaction(transaction);

                logFulfillmentModulo.GravarLogSucesso("[Info FULFIL0001] Importação Realizada com Sucesso!");
                return FulfillmentRespostaApi.Ok("Operação realizada com sucesso.");
            }
            catch (Exception ex)
            {
                this.DbContext.RollbackTransaction(transaction);
                logFulfillmentModulo.GravarLogErro("[Erro FULFIL0002] Ocorreu um erro na importação " + DescricaoContato, ex.Message, EnumListaOperacoesFulfillment.CANCELAMENTO_VENDA_AUTORIZADA, notaFiscal.Evento.InfEvento.ChNFe);
                // Whatever status code the inner exception carried, the caller receives a 500 with
                // the same message.
                throw new BeltaroException(ex.Message, "", null, StatusCodes.Status500InternalServerError);
            }
        }

        /// <summary>
        /// Two-step lookup. CarregarParametrosRevenda receives the event CNPJ and only reports
        /// success; CarregarParametrosPecasRevenda takes no CNPJ, so it depends on the first call
        /// having run on the same module instance. A false result maps to FULFIL0016 and a null
        /// model to FULFIL0015.
        /// </summary>
        public PecParametroModel CarregarParametrosDeRevendaParaNotaCancelada(ProcEventoNFe notaFiscal)
        {
            string cnpjRevenda = notaFiscal.Evento.InfEvento.CNPJ;

            bool valorCNPJ = this.moduloImportaNotaFiscal.CarregarParametrosRevenda(cnpjRevenda);
            if (!valorCNPJ) throw new BeltaroException("[Erro FULFIL0016] Parâmetros Fulfillment não cadastrados para o CNPJ: " + cnpjRevenda, "", null, StatusCodes.Status500InternalServerError);

            var preParametrosPeca = this.moduloImportaNotaFiscal.CarregarParametrosPecasRevenda();
            if (preParametrosPeca == null)
            {
                throw new BeltaroException("[Erro FULFIL0015] Não foi possível encontrar Empresa e Revenda cadastrada para o CNPJ: " + cnpjRevenda, "", null, StatusCodes.Status500InternalServerError);
            }

            return preParametrosPeca;
        }

        /// <summary>
        /// Decodes the base64 payload and deserializes it as a ProcEventoNFe; any failure is
        /// rethrown as a 500 carrying the original message.
        /// </summary>
        private ProcEventoNFe CarregarNotaFiscalCancelada(string xmlContent)
        {
            try
            {
                string xmlDecodificado = ManipularXml.DecodificarBase64ParaString(xmlContent);
                return ManipularXml.DeserializarXml<ProcEventoNFe>(xmlDecodificado);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message, null, StatusCodes.Status500InternalServerError);
            }
        }

        /// <summary>
        /// Reads the protocol, justification and event time from the event detail. It requires a
        /// positive operation and client on the header and runs the accounting checks. It then asks
        /// the module to mark the authorized record cancelled with those values. The financial and
        /// accounting cancellation for the event CNPJ is generated only after that update succeeds.
        /// Returns true whenever it does not throw.
        /// </summary>
        public bool ExecutarCancelamentoNotaFiscal(ProcEventoNFe notaFiscal, FatMovimentoNfeCapaBaseModel capaNotaFiscal, System.Data.IDbTransaction transaction = null)
        {
            var protocolo = notaFiscal.Evento.InfEvento.DetEvento.NProt;
            var XMotivo = notaFiscal.Evento.InfEvento.DetEvento.XJust;
            var dtaCancelamentoNotaFiscal = notaFiscal.Evento.InfEvento.DhEvento;
            var dataSaidaEntradaNotaFiscal = capaNotaFiscal.DtaSaidaEntrada.Value;

            if (capaNotaFiscal.Operacao <= 0 || capaNotaFiscal.Cliente <= 0)
            {
                throw new BeltaroException($"[Erro FULFIL0029] A NF [{capaNotaFiscal.NumeroNotaFiscal}-{capaNotaFiscal.SerieNotaFiscal}] não possui um das informações [OPERAÇÃO:{capaNotaFiscal.Operacao}, CLIENTE:{capaNotaFiscal.Cliente} ou DTA_ENTRADA_SAIDA:{dataSaidaEntradaNotaFiscal}].", "", null, StatusCodes.Status500InternalServerError);
            }

            if (!this.ValidarCondicoesContabeisParaCancelamento(notaFiscal, capaNotaFiscal))
            {
                throw new BeltaroException($"[Erro 2817] Títulos não encontrados para a NF [{capaNotaFiscal.NumeroNotaFiscal}-{capaNotaFiscal.SerieNotaFiscal}] do arquivo [{notaFiscal}].", "", null, StatusCodes.Status500InternalServerError);
            }

            if (!moduloImportaNotaFiscal.CancelarRegistroNfeAutorizada(capaNotaFiscal, protocolo, 'P', 'E', XMotivo, dtaCancelamentoNotaFiscal, transaction))
            {
                throw new BeltaroException($"[Erro 2816] Não foi possível atualizar o status da nota [NF:{capaNotaFiscal.NumeroNotaFiscal}-{capaNotaFiscal.SerieNotaFiscal}] do arquivo [{notaFiscal}].", "", null, StatusCodes.Status500InternalServerError);
            }

            this.moduloImportaNotaFiscal.GerarCancelamentoFinanceiroContabilizacao(capaNotaFiscal, notaFiscal.Evento.InfEvento.CNPJ);
            return true;
        }

        /// <summary>
        /// Returns true without further checks when the operation has no titles. Otherwise the
        /// checks run in order and the first failure throws: accounting dates, then
        /// VerificarPagamentoTotalDeTitulos returning false (e2828), then
        /// VerificarExistenciaDePagamentos returning true (e2829), then
        /// VerificarExistenciaDeDevolucao returning false (e2830).
        /// </summary>
        private bool ValidarCondicoesContabeisParaCancelamento(ProcEventoNFe notaFiscal, FatMovimentoNfeCapaBaseModel capaNotaFiscal)
        {
            // The header's saída/entrada date is the date compared against the closing dates; it
            // is passed on under the name dataEmissao.
            DateTime dataSaida = capaNotaFiscal.DtaSaidaEntrada.Value;
            var listaDeTitulos = this.moduloImportaNotaFiscal.BuscarTipoDoTituloFiscal((int)capaNotaFiscal.Operacao);
            if (listaDeTitulos == null || listaDeTitulos.Count <= 0)
            {
                return true;
            }

            if (!this.ValidarDatasContabeisContraEmissao(capaNotaFiscal, dataSaida, notaFiscal, listaDeTitulos))
            {
                throw new BeltaroException($"[Erro e2912] A NF-e do arquivo [{notaFiscal}] possui a data de emissã menor ou igual a data contábil do MelveLin.\nAjuste a data da contabilidade para cancelar a nota.", "", null, StatusCodes.Status500InternalServerError);
            }

            if (!this.VerificarPagamentoTotalDeTitulos((int)capaNotaFiscal.Operacao))
            {
                throw new BeltaroException($"[Erro e2828] A NF-e do arquivo [{notaFiscal}] já possui o título pago.\n Estorne no financeiro par cancelar a nota.", "", null, StatusCodes.Status500InternalServerError);
            }

            if (this.VerificarExistenciaDePagamentos((int)capaNotaFiscal.Cliente, (int)capaNotaFiscal.Operacao))
            {
                throw new BeltaroException($"[Erro e2829] A NF-e do arquivo [{notaFiscal}] já teve seu pagamento realizado!\n Antes de cancelar, deve estornar o financeiro.", "", null, StatusCodes.Status500InternalServerError);
            }

            if (!this.VerificarExistenciaDeDevolucao((int)capaNotaFiscal.Operacao))
            {
                throw new BeltaroException($"[Erro e2830] A NF-e do arquivo [{notaFiscal}] possui devolução, por isso não pode ser cancelada!\n Cancele a devolução primeiro.", "", null, StatusCodes.Status500InternalServerError);
            }

            return true;
        }

        private bool VerificarPagamentoTotalDeTitulos(int operacao)
        {
            return this.moduloImportaNotaFiscal.VerificarSeTituloFoiPagoTotalmentePorConta(operacao);
        }

        /// <summary>
        /// For each title the general diary date is checked. A title whose status is not EM is also
        /// checked against the diary for its kind, which is chosen by a substring of Tipo: CP for
        /// payables, CR for receivables, CH for post-dated cheques and CT for cards, as the
        /// messages state. A Tipo containing several of these codes triggers each matching check.
        /// </summary>
        private bool ValidarDatasContabeisContraEmissao(FatMovimentoNfeCapaBaseModel capaNotaFiscal, DateTime dataEmissao, ProcEventoNFe notaFiscal, List<FinTituloModel> listaDeTitulos)
        {
            if (listaDeTitulos == null || listaDeTitulos.Count == 0)
            {
                throw new BeltaroException($"[Erro 2917] Não foi encontrado títulos para a [EMPRESA:{capaNotaFiscal.Empresa}, REVENDA:{capaNotaFiscal.Revenda} e OPERACAO:{capaNotaFiscal.Operacao}] na tabela FIN_TITULO. Por isso a nota de origem não poderá ser cancelada.", "", null, StatusCodes.Status500InternalServerError);
            }

            foreach (var titulo in listaDeTitulos)
            {
                this.ValidarDataContabilContraEmissao(capaNotaFiscal, dataEmissao, notaFiscal, 'D', "[Erro 2199] Livro Diário definitivo da contabilidade já emitido.");
                
                if (titulo.Tipo.Contains("CP") && !titulo.Status.Equals("EM"))
                {
                    this.ValidarDataContabilContraEmissao(capaNotaFiscal, dataEmissao, notaFiscal, 'P', "[Erro 2206] Diário do Contas a Pagar já emitido.");
                }
                if (titulo.Tipo.Contains("CR") && !titulo.Status.Equals("EM"))
                {
                    this.ValidarDataContabilContraEmissao(capaNotaFiscal, dataEmissao, notaFiscal, 'R', "[Erro 2205] Diário do Contas a Receber já emitido.");
                }
                if (titulo.Tipo.Contains("CH") && !titulo.Status.Equals("EM"))
                {
                    this.ValidarDataContabilContraEmissao(capaNotaFiscal, dataEmissao, notaFiscal, 'C', "[Erro 2207] Diário de Cheque Pré-Datado já emitido.");
                }
                if (titulo.Tipo.Contains("CT") && !titulo.Status.Equals("EM"))
                {
                    this.ValidarDataContabilContraEmissao(capaNotaFiscal, dataEmissao, notaFiscal, 'T', "[Erro 2387] Diário de Cartão já emitido.");
                }
            }

            return true;
        }

        /// <summary>
        /// Throws mensagemErro when the compared date is on or before the closing date for tipo.
        /// Equal dates count as closed: with a closing on day 10, a note dated day 10 throws and a
        /// note dated day 11 passes.
        /// </summary>
        private void ValidarDataContabilContraEmissao(FatMovimentoNfeCapaBaseModel capaNotaFiscal, DateTime dataEmissao, ProcEventoNFe notaFiscal, char tipo, string mensagemErro)
        {
            DateTime dataContabil = this.ObterDataContabil(capaNotaFiscal, tipo, notaFiscal);
            if (dataEmissao <= dataContabil)
            {
                throw new BeltaroException(mensagemErro, "", null, StatusCodes.Status500InternalServerError);
            }
        }

        /// <summary>
        /// Loads the book-numbering record for the header's empresa and revenda and picks the
        /// closing date for tipo. A missing date, or a tipo outside the listed letters, falls back
        /// to the fixed date parsed from the literal with the dd/MM/yyyy pattern in pt-BR culture,
        /// so the check passes for any later note date. Every exception, including the
        /// missing-record error belrorix0006, is rethrown as a 500 with its message.
        /// </summary>
        private DateTime ObterDataContabil(FatMovimentoNfeCapaBaseModel capaNotaFiscal, char tipo, ProcEventoNFe notaFiscal)
        {
            try
            {
                var loadNumeroLivroContabil = new MelveLin.Faturamento.Modulo.FatNumeracaoLivrosModulo();
                FatNumeracaoLivrosModel numLivro = loadNumeroLivroContabil.GetFatNumeracaoLivros(capaNotaFiscal.Empresa, capaNotaFiscal.Revenda);

                System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("pt-BR");
                string formato = "dd/MM/yyyy";

                if (numLivro == null)
                {
                    throw new BeltaroException($"[Erro belrorix0006] Não existe cadastro em [MelveLin Web -> Faturamento -> Cadastros -> Numeração Livros Fiscais] para [EMPRESA.REVENDA: {capaNotaFiscal.Empresa}.{capaNotaFiscal.Revenda} da NF: {notaFiscal}]. Sendo assim, não será possível cancelar a NF. Favor, cadastre o mesmo e reprocesse a NF.", "", null, StatusCodes.Status500InternalServerError);
                }

                DateTime dataDiario = tipo switch
                {
                    'R' => ValidarData(numLivro.DtaDiarioContasReceber, formato, culture),
                    'P' => ValidarData(numLivro.DtaDiarioContasPagar, formato, culture),
                    'C' => ValidarData(numLivro.DtaDiarioChequePre, formato, culture),
                    'D' => ValidarData(numLivro.DtaLivroDiario, formato, culture),
                    'T' => ValidarData(numLivro.DtaDiarioCartao, formato, culture),
                    'A' => ValidarData(numLivro.DtaDiarioAdiantamento, formato, culture),
                    'N' => ValidarData(numLivro.DtaNotaDespesa, formato, culture),
                    _ => DateTime.ParseExact("30/12/1899", formato, culture),
                };

                return dataDiario;
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message, "", null, StatusCodes.Status500InternalServerError);
            }
        }

        private DateTime ValidarData(DateTime? param, string formato, System.Globalization.CultureInfo cultureInfo)
        {
            return param ?? DateTime.ParseExact("30/12/1899", formato, cultureInfo);
        }

        /// <summary>
        /// Module exceptions are rewrapped as a 500 that keeps the message;
        /// ValidarCondicoesContabeisParaCancelamento decides how the boolean result is read.
        /// </summary>
        private bool VerificarExistenciaDePagamentos(int cliente, int operacao)
        {
            try
            {
                return this.moduloImportaNotaFiscal.VerificarSeTemPagamento(cliente, operacao);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message, "", null, StatusCodes.Status500InternalServerError);
            }
        }

        private bool VerificarExistenciaDeDevolucao(int operacao)
        {
            try
            {
                return this.moduloImportaNotaFiscal.VerificarSeTemDevolucao(operacao);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message, "", null, StatusCodes.Status500InternalServerError);
            }
        }

        /// <summary>
        /// Does nothing unless UtilizaFulfillment is S. The module maps the header's transaction
        /// type to a fulfillment code, which selects both the item source and the quantity field
        /// passed to the stock movement; every branch uses RETORNO as the sector argument.
        /// </summary>
        public void ProcessarCancelamentoProdutos(FatMovimentoNfeCapaBaseModel capaNotaFiscal, PecParametroModel parametrosNotaFiscal, System.Data.IDbTransaction transaction)
        {
            try
            {
                if (parametrosNotaFiscal.UtilizaFulfillment == "S")
                {
                    List<FatMovimentoItemModel> listaItensNotaFiscal;
                    string TipoTransacao = this.moduloImportaNotaFiscal.TipoTransacaoFulfillment(capaNotaFiscal.TipoTransacao);
                    bool MovimentaEstoque = false;

                    // REM and RET read the free-description items, while DEV and NFF read the
                    // note's products; any other code throws FULFIL0031.
                    switch (TipoTransacao)
                    {
                        case "REM":
                            listaItensNotaFiscal = moduloImportaNotaFiscal.ObterProdutosDescricaoLivre(capaNotaFiscal);
                            MovimentaEstoque = this.moduloImportaNotaFiscal.MovimentaEstoqueItensNotaFiscalVenda(listaItensNotaFiscal, "FULFILLMENT", "RETORNO", transaction);
                            break;
                        case "RET":
                            listaItensNotaFiscal = moduloImportaNotaFiscal.ObterProdutosDescricaoLivre(capaNotaFiscal);
                            MovimentaEstoque = this.moduloImportaNotaFiscal.MovimentaEstoqueItensNotaFiscalVenda(listaItensNotaFiscal, "NEGOCIACAO_FULFILLMEN", "RETORNO", transaction);
                            break;
                        case "DEV":
                        case "NFF":
                            listaItensNotaFiscal = moduloImportaNotaFiscal.ObterProdutosNotaFiscal(capaNotaFiscal);
                            // The DEV and NFF branch moves the CONTABIL field, the same quantity
                            // field the authorized-sale import moves.
                            MovimentaEstoque = this.moduloImportaNotaFiscal.MovimentaEstoqueItensNotaFiscalVenda(listaItensNotaFiscal, "CONTABIL", "RETORNO", transaction);
                            break;
                        default:
                            throw new BeltaroException("[Erro FULFIL0031] Não foi possível encontradar Tipo Transação Fulfillment da Nota a ser Cancelada", "", null, StatusCodes.Status500InternalServerError);
                    }
    
                    if (!MovimentaEstoque)
                        throw new BeltaroException("[Erro 2032] Estoque disponível é insuficiente.", "", null, StatusCodes.Status500InternalServerError);
                }
            }
            catch (Exception e)
            {
                // Every failure in the block, including FULFIL0031 and insufficient stock, reaches
                // the caller prefixed with FULFIL0030.
                throw new BeltaroException("[Erro FULFIL0030] Erro ao cancelar produtos da nota fiscal: " + e.Message, "", null, StatusCodes.Status500InternalServerError);
            }
        }
    }
}
