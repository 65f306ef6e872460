/*
 * Builds a "DL" series invoice that returns an OS's third-party items, passing the caller's
 * optional transaction to the modules that take it. The main method loads the OS items and draws
 * two operation numbers. It creates a new contact that doubles as the invoice number and recreates
 * the invoice header. It then hands the items to PercorreValoresMontaNf, which resolves tax and
 * fiscal-operation codes per item, writes or updates each line through ValidaValorTotal and sums
 * the totals. Those totals feed the payment installments and the header update, so the item loop
 * has to run before them. When the payment condition has no day count and the request brings none,
 * the method stops early and returns data for a payment modal.
 */
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Oficina.Modulo {
    public partial class FechamentoOSModulo : MelveLin.Infra.Modulos.BaseModulo {

        /// <summary>
        /// There are three possible results: an empty response when the prior checks return true, a
        /// response with AbreModalVlrPagamento set when the payment days are still open, or the new
        /// contact number with a result message. Some calls below pass null or no transaction
        /// instead of the given one.
        /// </summary>
        public MelveLin.DTO.Models.Oficina.MontaNfDescLivreDevolucaoItensTerceirosOsResponce MontaNfDescLivreDevolucaoItensTerceirosOs(MelveLin.DTO.Models.Oficina.MontaNfDescLivreDevolucaoItensTerceirosOsRequest request, System.Data.IDbTransaction transaction = null) {
            // DadosPreviosModal is created up front, so the modal branch can fill its fields
            // directly and the early returns always hand back a non-null object.
            MelveLin.DTO.Models.Oficina.MontaNfDescLivreDevolucaoItensTerceirosOsResponce response = new MelveLin.DTO.Models.Oficina.MontaNfDescLivreDevolucaoItensTerceirosOsResponce { DadosPreviosModal = new MelveLin.DTO.Models.Oficina.ModalVlwPagamentoDadosPrevios() };

            // Variáveis auxiliares
            double perComissao = 0.0;
            double valComissao = 0.0;
            double valorDescontoOS = 0.0;
            double valIpi = 0.0;
            double valTotal = 0.0;
            double perAmort = 100.0;
            decimal totalNota = 0;
            decimal totalMercadoria = 0;
            decimal totalDesconto = 0;

            // With ImpNotaSeparada true the type is "I", otherwise "S". ValoresValorTotalAux uses
            // this value to pick the ...Pecas or ...Servicos PIS/COFINS/CSLL values for each line.
            string tipoNota = request.ImpNotaSeparada ? "I" : "S";

            int contador = 0;
            int operacao = 0;
            int NroDias = 0;
            int indTotal = 0;

            int tipoDeNota = 0;

            int? refCFO = null;
            int? codigoTributacao = null;
            int? codigoOperacaoFiscal = null;
            int? departamento = null;
            int? nroOS = null;
            int? vendedor = 0;

            long novoContato = 0;

            // The revenda record is loaded before the checks; its Marca is used later by the
            // payment-condition check and by the result message.
            var revenda = gerRevendaModulo.ObterGerRevenda(request.Empresa, request.Revenda, null);

            // When the prior checks return true, nothing below runs and the freshly built response
            // goes back with only its empty modal data.
            if (ValidacoesPreviasMontaNfDescLivre(request, transaction))
                return response;

            // Pego as todos os itens da tela de imprimir OS pra realizar a devolução de itens de terceiros
            var dadosOS = ofiSolicitacaoModulo.SelecionaItensOficinaImprimeOs(request.Empresa, request.Revenda, request.NroOs, transaction);

            // When the OS query returns null, no contact, operation or header records are created
            // and novoContato stays 0. The payment, cash-desk and totals steps further down still
            // run with contact 0 and zero totals. A non-null list is read at index 0, so it must
            // hold at least one item.
            if (dadosOS != null) {
                // Department, OS number and seller come from the first item only; the later items
                // in the list are not consulted for these values.
                departamento = dadosOS[0].Departamento;
                nroOS = dadosOS[0].NroOs;
                vendedor = dadosOS[0].Vendedor;

                // Incrementa os contadores
                operacao = funcoesGerais.BuscaProximoNumero(request.Empresa, request.Revenda, "FAT_OPERACAO", "OPERACAO");
                // Two separate counters are drawn: operacao from FAT_OPERACAO and tipoDeNota from
                // GER_OPERACAO. Each becomes the key of the matching operation record created
                // below, and both are stored on the invoice header.
                tipoDeNota = funcoesGerais.BuscaProximoNumero(request.Empresa, request.Revenda, "GER_OPERACAO", "OPERACAO");

                // Cria um novo contato
                novoContato = cacContatoModulo.NovoContato("A", dadosOS[0].DesContato, dadosOS[0].AtivoPassivo, "M", departamento ?? -1, dadosOS[0].TipoContato, dadosOS[0].SubTipoContato, request.Usuario, request.Usuario, request.DevItemTerceiroClienteEmissao ?? -1
                    , dadosOS[0].FormaContato, dadosOS[0].OrigemTrafego, request.Empresa, request.Revenda, request.Contato, "0", "", "");

                // The contact created just above becomes NumeroNotaFiscal of every DL record and
                // the key for payments and the cash-desk row. Here it is tied to the OS number,
                // with 0 when the first item had none. This call passes null rather than the
                // method's transaction.
                cacContatoModulo.AtualizaNroOsContato(request.Empresa, request.Revenda, novoContato, nroOS ?? 0, null);

                // Registers an attendance row for the new contact with origin 'O' and the first
                // item's seller; the fixed numeric codes are written as they stand.
                ofiAtendimentoModulo.InserirOfiAtendimento(new MelveLin.DTO.Models.Oficina.OfiAtendimento {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Contato = novoContato,
                    Origem = 'O',
                    Situacao = 57,
                    Kilometragem = 48,
                    Usuario = request.Usuario,
                    BrirazoSolicitacao = 48,
                    Vendedor = vendedor
                    
                }, transaction);


                // Both operation records are stamped with the current time and keyed by the
                // numbers drawn above, and the header refers to both.
                fatOperacaoModulo.CriaRegistroFatOperacao( new DTO.Models.Faturamento.FatOperacaoModel {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Operacao = operacao,
                    DtaOperacao = DateTime.Now
                }, transaction);

                gerOperacaoModulo.CriaRegistroGerOperacao(new MelveLin.DTO.Models.Geral.GerOperacaoModel {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Operacao = tipoDeNota,
                    DtaOperacao = DateTime.Now,
                    DesOperacao = "DEVOLUÇÃO ITENS DE TERCEIROS",
                    Usuario = request.Usuario,
                }, transaction);

                // Line rows are deleted for the same key the header insert uses (transaction type,
                // contact, series "DL", contador 0). This runs before the header delete and
                // insert, so the line records written later in the loop do not meet rows already
                // under that key.
                fatMovimentoDescLivreModulo.DeletaRegistroFatMovimentoDescLivre( new MelveLin.DTO.Models.Faturamento.DeletaRegistroFatMovimentoDescLivreRequestModel{
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    TipoTransacao = request.DevItemTerceiroTransacao,
                    NumeroNotaFiscal = novoContato,
                    SerieNotaFiscal = "DL",
                    Contador = contador
                }, transaction);


                // The header for that key is removed next, so the insert below starts from no
                // existing header row.
                fatMovimentoCapaModulo.DeletaFatMovimentoCapa(new MelveLin.DTO.Models.Geral.DeletaFatMovimentoCapaModel {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    TipoTransacao = request.DevItemTerceiroTransacao,
                    NumeroNotaFiscal = novoContato,
                    SerieNotaFiscal = "DL",
                    Contador = contador
                }, transaction);

                // The header is inserted with status 'A', both operation numbers, the issuing
                // client and the user's cash desk for this revenda; the note totals are left out
                // here and written by AtualizaTotaisFatMovimentoCapa after the item loop.
                fatMovimentoCapaModulo.InsereAtuInventarioFatMovimentoCapa(new DTO.Models.Geral.FatMovimentoCapaDadosModel {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    TipoTransacao = request.DevItemTerceiroTransacao,
                    NumeroNotaFiscal = novoContato,
                    SerieNotaFiscal = "DL",
                    Contador = contador,
                    DtaEntradaSaida = DateTime.Now,
                    DtaDocumento = DateTime.Now,
                    Modalidade = 'L',
                    Status = 'A',
                    ViaTransporte = 1,
                    Fatoperacao = operacao,
                    Cliente = request.DevItemTerceiroClienteEmissao,
                    Departamento = departamento,
                    ValFrete = 0,
                    ValSeguro = 0,
                    ValEncargosFinanceiros = 0,
                    Operacao = tipoDeNota,
                    Cancelar = 'C',
                    IntegracaoLivroFiscal = 'S',
                    IntegraSpedPisCofins = 'S',
                    Usuario = request.Usuario,
                    Contato = novoContato,
                    TipoOs = 'G',
                    Caixa = new MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo().BuscaCaixaUsuarioRevenda(request.Empresa, request.Revenda, request.Usuario),
                }, transaction);

                // Percorre os itens vindo de dadosOS
                var resultadoPercorreMovimentosCapa = PercorreValoresMontaNf(new MelveLin.DTO.Models.Oficina.PercorreValoresMontaNfRequest {
                    RequestDados = request,
                    ResultaDadosSolicitacao = dadosOS,
                    ValTotal = valTotal,
                    ValDesconto = valorDescontoOS,
                    ValIpi = valIpi,
                    PerDesconto = perComissao,
                    NovoContato = novoContato,
                    TipoNota = tipoNota,
                    CodTributacao = codigoTributacao,
                    CodTributacaoCfo = codigoOperacaoFiscal,
                    CodOperacaoFiscal = refCFO,
                    IndTotal = indTotal,
                    Contador = contador
                }, transaction);

                // The loop receives zeroed values and null codes, overwrites them per item on the
                // same request object, and only its three decimal totals are copied back into the
                // locals used for payments and the header.
                totalNota = resultadoPercorreMovimentosCapa.TotalNota;
                totalMercadoria = resultadoPercorreMovimentosCapa.TotalMercadoria;
                totalDesconto = resultadoPercorreMovimentosCapa.TotalDesconto;
            }
            totalNota += (decimal)valComissao;



            // Deletando pagamentos anteriores
            ofiFormaPagamentoModulo.ExcluirFormaPagamentoPorContato(request.Empresa, request.Revenda, novoContato, transaction);

            // Montar forma de pagamento p/ condição informada - FAT_CONDICAO_DIAS

            List<DTO.Models.Faturamento.FormaPagtoAuxiliar> formaPagtosAuxiliares = fatCondicaoDiasModulo.RetornaFormaPagtoFechamentoOs(request.Empresa, request.DevItemTerceiroCondicao);
            // For a null condition list the brand-specific check runs. If it returns, the code
            // goes on with NroDias 0 and perAmort 100, and CriaRegistrosAuxiliares receives the
            // null list.
            if (formaPagtosAuxiliares is null) {
                ValidacoesMarcaFormaPagtoFechamento(revenda.Marca, request.DevItemTerceiroCondicao);
            }
            else {
                // Only the first entry of the condition decides the path; a null QuantidadeDias
                // means the number of days must come from the request.
                if (formaPagtosAuxiliares[0].QuantidadeDias is null) {
                    // Abrir modal com parcelas para definição
                    if (request.NroDias is null) {
                        // Without NroDias the method returns the modal set-up: today's date, 0
                        // days, 100 percent, with the date, percent, value and installment fields
                        // disabled. The records written above were already issued through the
                        // transaction, so whether they remain depends on how the caller ends it.
                        response.AbreModalVlrPagamento = true;
                        response.DadosPreviosModal.Validar = false;
                        response.DadosPreviosModal.DesCondicao = formaPagtosAuxiliares[0].DesCondicao;
                        response.DadosPreviosModal.DataPagamento = DateTime.Now;
                        response.DadosPreviosModal.DataPagamentoHabilitado = false;
                        response.DadosPreviosModal.NroDias = 0;
                        response.DadosPreviosModal.Percentual = 100;
                        response.DadosPreviosModal.PercentualHabilitado = false;
                        response.DadosPreviosModal.ValorVisivel = false;
                        response.DadosPreviosModal.NroPacHabilitado = false;
                        return response;
                    }
                    // With days supplied in the request, those days are used and the whole total
                    // is amortized at once (perAmort 100).
                    NroDias = (int)request.NroDias;
                    perAmort = 100;
                }
                else {
                    // For a fixed-days condition both values come from the first entry, with the
                    // percent defaulting to 100 when null; for example 30 days and Peramortiza 50
                    // give NroDias 30 and perAmort 50.
                    NroDias = formaPagtosAuxiliares[0].QuantidadeDias ?? 0;
                    perAmort = formaPagtosAuxiliares[0].Peramortiza ?? 100;
                }
            }

            contador = 0;
            // Builds the installment records for the contact from the condition list, days,
            // amortization percent and operation; totalNota must already hold the loop's result
            // here.
            CriaRegistrosAuxiliares(new MelveLin.DTO.Models.Oficina.RegistrosAuxiliaresAux {
                Empresa = request.Empresa, Revenda = request.Revenda, Contato = novoContato, Contador = contador, FormaPagtosAuxiliares = formaPagtosAuxiliares,
                NroDias = NroDias, TotalNota = totalNota, PerAmort = perAmort, Operacao = operacao
            }, transaction);

            // Any earlier cash-desk row of type "X" for the contact is removed first, so the
            // pending ('P') row created next does not meet an older one.
            fatFrenteCaixaModulo.ExcluiRegistroFatFrenteCaixa(request.Empresa, request.Revenda, novoContato, null, "X", false, transaction);

            // Issuing and billing clients are copied into both the plain and the S-suffixed
            // fields, and Caixa falls back to 0 when the user has no cash desk in this revenda.
            fatFrenteCaixaModulo.CriaRegistroFatFrenteCaixa(new MelveLin.DTO.Models.Faturamento.FatFrenteCaixaModel {
                Empresa = request.Empresa, Revenda = request.Revenda, Contato = novoContato, Origem = 'L', Situacao = 'P', TipoOs = "X",
                TipoTransacao = request.DevItemTerceiroTransacao, TipoOperacao = 'S', Seguradora = 'N',
                Caixa = new MelveLin.Geral.Modulos.Cadastro.Usuarios.UsuariosModulo().BuscaCaixaUsuarioRevenda(request.Empresa, request.Revenda, request.Usuario) ?? 0,
                ClienteEmissaoNf = request.DevItemTerceiroClienteEmissao, ClienteFaturamento = request.DevItemTerceiroClienteFaturamento,
                ClienteEmissaoNfS = request.DevItemTerceiroClienteEmissao, ClienteFaturamentoS = request.DevItemTerceiroClienteFaturamento,
                CodigosPagtoIrReinf = null, CodigosPagtoPccReinf = null, IcmsdesoneradoDescontadonota = request.IcmsDesoneradoDescontadoNota
            }, transaction);

            // Writes the loop totals onto the header inserted earlier, located by the same
            // transaction type, contact, "DL" series and contador 0.
            fatMovimentoCapaModulo.AtualizaTotaisFatMovimentoCapa(new DTO.Models.Faturamento.AtualizaTotaisFatMovimentoCapaRequest {
                Empresa = request.Empresa, Revenda = request.Revenda, TipoTransacao = request.DevItemTerceiroTransacao, NumeroNotaFiscal = novoContato, SerieNotaFiscal = "DL",
                Contador = contador, TotalNota = totalNota, TotalMercadoria = totalMercadoria, TotalDesconto = totalDesconto
            }, transaction);

            // Runs last, once the header, lines and cash-desk row exist for the contact.
            ValidacaoNumeroNotaFiscalFrenteCaixa(request, novoContato, transaction);

            // The new contact is returned as the handle for the created invoice, cash-desk row and
            // payments.
            response.ContatoResultante = novoContato;
            response.MensagemResultado = RetornaMensagemMontaNFDescLivreDevolucao(revenda.Marca);

            return response;
        }
        /// <summary>
        /// Walks the OS items in order, keeping one shared request object whose fields are
        /// overwritten on every pass. For each item it resolves the tax code, presence indicator
        /// and fiscal-operation code, computes discount and IPI, writes or updates the DL line,
        /// adds to the totals and links the OS part to the new contact. If an item has no tax code
        /// or no fiscal-operation code, the method throws a 412 exception and the writes already
        /// made for earlier items are left to the transaction.
        /// </summary>
        public MelveLin.DTO.Models.Oficina.PercorreValoresMontaNfResponse PercorreValoresMontaNf(MelveLin.DTO.Models.Oficina.PercorreValoresMontaNfRequest request, System.Data.IDbTransaction transaction = null) {
            MelveLin.DTO.Models.Oficina.PercorreValoresMontaNfResponse response = new MelveLin.DTO.Models.Oficina.PercorreValoresMontaNfResponse {
                TotalNota = 0M,
                TotalMercadoria = 0M,
                TotalDesconto = 0M,
                TotalIpi = 0.0,
                TotalGeral = 0.0,
                ValDevTercPecas = 0M
            };

            // The item's position starts at 0 and is stored as Ordem of its line, so the first
            // item gets 0 and the third gets 2.
            int lancamento = 0;
            foreach (var item in request.ResultaDadosSolicitacao) {
                // IndTot 1 picks CodigoTributacaoS; any other value, null included, keeps
                // CodigoTributacaoBonif. This code feeds the fiscal-operation lookup below.
                request.CodTributacaoCfo = RetornaCodigoTributacao(item.CodigoTributacaoBonif, item.CodigoTributacaoS, item.IndTot);
                // The presence indicator is read from the request contact and its service type, so
                // every item gets the same value.
                var indPresenca = fatDadoAdicionalModulo.ObterRegistroFatDadoAdicional(request.RequestDados.Empresa,
                                                                                       request.RequestDados.Revenda,
                                                                                       request.RequestDados.Contato.ToString().ToInt(),
                                                                                       request.RequestDados.TipoServicoOs.ToChar(),
                                                                                       null).IndicadorPresenca;

                // The tax code comes from the transaction type, the item's S code, the issuing
                // client, the fiscal position and the presence indicator (0 when null). The (long)
                // cast throws InvalidOperationException when DevItemTerceiroClienteEmissao is
                // null.
                request.CodTributacao = funcoesGerais.RetornaCodTributacao(request.RequestDados.Empresa,
                                                                            request.RequestDados.Revenda,
                                                                            request.RequestDados.DevItemTerceiroTransacao,
                                                                            item.CodigoTributacaoS,
                                                                            (long)request.RequestDados.DevItemTerceiroClienteEmissao,
                                                                            item.PosicaoFiscal,
                                                                            indPresenca ?? 0,
                                                                            transaction);

                if (request.CodTributacao is null) {
                    throw new MelveLin.ExceptionManager.BeltaroException($"[Erro 2243] Referência de Código de Tributação não encontrada para o item [{item.ItemEdicao}].", null, 412);
                }

                // When the DMS parameter allows more than one taxation, the item's bitrib code
                // replaces both codes. An empty result keeps the resolved code, so a resolved 10
                // goes through "10" and back to 10.
                if (pecParametroDMSModulo.UsaMaisDeUmaTributacao(request.RequestDados.Empresa, request.RequestDados.Revenda)) {
                    string codTributBitrib = funcoesGerais.RetornaCodTributBitribOS(request.RequestDados.Empresa, request.RequestDados.Revenda,
                        item.ItemEstoque, item.NroOs, item.NroSolicitacao, item.NroLancamento, item.Contato);
                    if (string.IsNullOrEmpty(codTributBitrib)) {
                        codTributBitrib = request.CodTributacao.ToString();
                    }
                    request.CodTributacao = codTributBitrib.ToInt();
                    request.CodTributacaoCfo = codTributBitrib.ToInt();
                }


                // Takes the company UF, the issuing client (0 when null), the CFO tax code (0 when
                // null), the literal "P", the fiscal position and the presence indicator.
                request.CodOperacaoFiscal = MelveLin.Geral.Modulos.GerRetornaCodigoFiscalDeOperacao.RetornaCFO(request.RequestDados.Empresa, request.RequestDados.Revenda, MelveLin.Geral.Modulos.GerRevendaModulo.GetUF(request.RequestDados.Empresa, request.RequestDados.Revenda), request.RequestDados.DevItemTerceiroTransacao, (long)(request.RequestDados.DevItemTerceiroClienteEmissao ?? 0), request.CodTributacaoCfo ?? 0, "P", "", item.PosicaoFiscal, indPresenca ?? 0);
                if (request.CodOperacaoFiscal is null) {
                    throw new MelveLin.ExceptionManager.BeltaroException($"[Erro 2109] Erro em RetornaCFO para o item [{item.ItemEdicao}].", null, 412);
                }
                request.IndTotal = item.IndTot;
                // The discount is rounded to two places, so 12.345 becomes 12.35 or 12.34
                // depending on RoundToCNP's rounding rule.
                request.ValDesconto = MelveLin.Utils.CNPComponentes.CNPUtils.RoundToCNP(item.ValDesconto ?? 0, 2);
                request.ValIpi = 0.0;

                // IPI is computed only when IpiVenda equals 83. The base is request.ValTotal: with
                // 200 and a rate of 5, ValIpi is 10.00. ValIpi was reset just above, so no value
                // carries over from the previous item.
                if (((item.IpiVenda ?? (int?)null) == 83)) {
                    request.ValIpi = MelveLin.Utils.CNPComponentes.CNPUtils.RoundToCNP(request.ValTotal * (double)item.AliquotaIpi / 100, 2);
                }
                // ValTotal lives on the shared request, so after this line it holds its previous
                // value plus this item's IPI; it starts from what the caller passed, 0.0 from the
                // main method.
                request.ValTotal += request.ValIpi;
                response.TotalDesconto += (decimal)request.ValDesconto;
                // Truncates toward zero, so 12.7 becomes 12 and a null percent becomes 0.
                request.PerDesconto = Math.Truncate(item.PerDesconto ?? 0);
                response.ValDevTercPecas += (decimal)request.ValTotal;
                // ISS exemption comes from the item's issuing client (id 0 when null), defaulting
                // to 'N'; this lookup runs outside the transaction.
                var isentaIss = fatClienteModulo.ObterRegistroCliente((int)(item.ClienteEmissaoNf ?? 0), (System.Data.IDbTransaction)null).IsentarIss ?? 'N';
                ValidaValorTotal(new MelveLin.DTO.Models.Oficina.ValidacaoValorTotal {
                    RequestDados = request.RequestDados,
                    Item = item,
                    ValTotal = request.ValTotal,
                    ValDesconto = request.ValDesconto,
                    ValIpi = request.ValIpi,
                    PerDesconto = request.PerDesconto,
                    NovoContato = request.NovoContato,
                    TipoNota = request.TipoNota,
                    CodTributacaoCfo = request.CodTributacaoCfo,
                    CodTributacao = request.CodTributacao,
                    CodOperacaoFiscal = request.CodOperacaoFiscal,
                    IndTotal = request.IndTotal,
                    Contador = request.Contador,
                    Lancamento = lancamento,
                    IsentaIss = isentaIss
                }, transaction);
                // PCC is the sum of the request's parts PIS, COFINS and CSLL, and it is the same
                // for every item.
                decimal valPCC = request.RequestDados.ValPisPecas + request.RequestDados.ValCofinsPecas + request.RequestDados.ValCsllPecas;
                response.TotalMercadoria += (decimal)request.ValTotal;
                // Only items with IndTotal 1 move the note total; see ValidaTotalNotaAux.
                response.TotalNota = ValidaTotalNotaAux(request.IndTotal, request.ValIpi, request.ValTotal, valPCC, response.TotalNota);
                response.TotalIpi += request.ValIpi;
                response.TotalGeral += request.ValTotal + request.ValIpi;
                // Links the OS part to the new contact so it carries this return invoice.
                ofiPecaOSModulo.AtualizaContatoNfDevolucaoTerceiro(request.RequestDados.Empresa, request.RequestDados.Revenda, request.NovoContato, request.RequestDados.NroOs, item.NroSolicitacao, item.CodigoItemEstoque, transaction);
                lancamento++;
            }
            return response;
        }
        /// <summary>
        /// Adds IPI plus value minus PCC only when indTotal is 1. For example, 0 IPI, a value of
        /// 100 and PCC 4.65 add 95.35; any other indTotal returns the running total unchanged.
        /// </summary>
        private static decimal ValidaTotalNotaAux(int indTotal, double valIpi, double valTotal, decimal valPcc, decimal totalNotaAux) {
            decimal valTotalNota = totalNotaAux;
            if (indTotal == 1) {
                valTotalNota = totalNotaAux + (decimal)(valIpi + valTotal) - valPcc;
            }
            return valTotalNota;
        }
        /// <summary>
        /// A negative value updates the existing DL line for the item code, with the
        /// PIS/COFINS/CSLL values and a base taken from ValDescontoFranquia. A zero or positive
        /// value inserts a new line at position Lancamento.
        /// </summary>
        private void ValidaValorTotal(MelveLin.DTO.Models.Oficina.ValidacaoValorTotal request, System.Data.IDbTransaction transaction = null) {
            if (request.ValTotal < 0) {
                fatMovimentoDescLivreModulo.AtualizaFatMovimentoDescLivreImprimeOs(new MelveLin.DTO.Models.Faturamento.AtualizaFatMovimentoDescLivreImprimeOs {
                    Empresa = request.RequestDados.Empresa,
                    Revenda = request.RequestDados.Revenda,
                    NumeroNotaFiscal = request.NovoContato,
                    SerieNotaFiscal = "DL",
                    TipoTransacao = request.RequestDados.DevItemTerceiroTransacao,
                    CodigoItem = request.Item.ItemEstoquePub,
                    Quantidade = request.Item.Quantidade ?? 0,
                    ValTotal = request.ValTotal,
                    ValDesconto = request.ValDesconto,
                    ValIpi = request.ValIpi,
                    CodTributacaoCfo = request.CodTributacaoCfo ?? 0,
                    IndTotal = request.IndTotal,
                    ValPisServicos = request.RequestDados.ValPisServicos.ToDouble(),
                    ValCofinsServicos = request.RequestDados.ValCofinsServicos.ToDouble(),
                    ValCsllServicos = request.RequestDados.ValCsllServicos.ToDouble(),
                    ValBasePccServicos = request.Item.ValDescontoFranquia ?? 0,
                    ValPisPecas = request.RequestDados.ValPisPecas.ToDouble(),
                    ValCofinsPecas = request.RequestDados.ValCofinsPecas.ToDouble(),
                    ValCsllPecas = request.RequestDados.ValCsllPecas.ToDouble(),
                    ValBasePccPecas = request.Item.ValDescontoFranquia ?? 0,
                    TotalIssRetido = request.RequestDados.TotalIssRetido.ToDouble()
                }, request.TipoNota, request.RequestDados.CalculaIssQnRetidoFm, request.IsentaIss, transaction);
            }
            else {
                // The optional tax values are worked out first, because the insert below reads
                // them with a default of 0.
                var valoresValorTotalAux = ValoresValorTotalAux(request);

                // The line's ValTotalNotaItem is value plus discount, so 90 and 10 give 100.
                // CalcularPisstCofinsstCsll is 'S' under the same condition, franquia above 0,
                // that fills the auxiliary values.
                fatMovimentoDescLivreModulo.CriaRegistroFatMovimentoDescLivre(new MelveLin.DTO.Models.Faturamento.FatMovimentoDescLivreModel {
                    Empresa = request.RequestDados.Empresa,
                    Revenda = request.RequestDados.Revenda,
                    TipoTransacao = request.RequestDados.DevItemTerceiroTransacao,
                    NumeroNotaFiscal = request.NovoContato,
                    SerieNotaFiscal = "DL",
                    Contador = request.Contador,
                    Ordem = request.Lancamento,
                    CodigoItem = request.Item.ItemEstoquePub,
                    Descricao = request.Item.DescricaoItemEstoque,
                    Quantidade = request.Item.Quantidade ?? 0,
                    ValTotalNotaItem = (decimal)(request.ValTotal + request.ValDesconto),
                    CodfiscalOperacao = request.CodOperacaoFiscal,
                    CodigoTributacao = request.CodTributacao ?? 0,
                    ValFrete = 0,
                    ValSeguro = 0,
                    ValEncargosFinanceiros = 0,
                    Tipo = 'I',
                    IncideIrrf = 'N',
                    ValDesconto = (decimal)request.ValDesconto,
                    PerDesconto = request.PerDesconto,
                    ValIpi = (decimal)request.ValIpi,
                    PosicaoFiscal = request.Item.PosicaoFiscal,
                    CalcularPisstCofinsstCsll = ((request.Item.ValDescontoFranquia ?? 0) > 0.0) ? 'S' : 'N',
                    ValPisSubtributaria = valoresValorTotalAux.ValPisSubtributariaAux ?? 0,
                    ValCofinsSubtributaria = valoresValorTotalAux.ValCofinsSubtributariaAux ?? 0,
                    ValCsll = valoresValorTotalAux.ValCsllAux ?? 0,
                    ValBasePcc = (decimal?)(request.Item.ValDescontoFranquia ?? 0),
                    ValIssRetido = valoresValorTotalAux.ValIssRetidoAux ?? 0,
                    ValBaseIssqnRetido = valoresValorTotalAux.ValBaseIssqnRetidoAux ?? 0
                }, transaction);
            }
        }

        private static MelveLin.DTO.Models.Oficina.ValoresValorTotalAux ValoresValorTotalAux(MelveLin.DTO.Models.Oficina.ValidacaoValorTotal request) {
            var valoresValorTotalAux = new MelveLin.DTO.Models.Oficina.ValoresValorTotalAux();
            if ((request.Item.ValDescontoFranquia ?? 0) > 0.0) {
                if (request.TipoNota == "S") {
                    valoresValorTotalAux.ValPisSubtributariaAux = request.RequestDados.ValPisServicos;
                    valoresValorTotalAux.ValCofinsSubtributariaAux = request.RequestDados.ValCofinsServicos;
                    valoresValorTotalAux.ValCsllAux = request.RequestDados.ValCsllServicos;

                    // Retained ISS is set only when the total is positive and either the client is
                    // marked 'S' or CalculaIssQnRetidoFm is "S"; its base is the line's value plus
                    // discount.
                    if (request.RequestDados.TotalIssRetido > 0 && (request.IsentaIss == 'S' || request.RequestDados.CalculaIssQnRetidoFm == "S")) {
                        valoresValorTotalAux.ValIssRetidoAux = request.RequestDados.TotalIssRetido;
                        valoresValorTotalAux.ValBaseIssqnRetidoAux = (decimal)(request.ValTotal + request.ValDesconto);
                    }
                }
                else if (request.TipoNota == "I") {
                    // Type "I" takes only the ...Pecas values, with no ISS.
                    valoresValorTotalAux.ValPisSubtributariaAux = request.RequestDados.ValPisPecas;
                    valoresValorTotalAux.ValCofinsSubtributariaAux = request.RequestDados.ValCofinsPecas;
                    valoresValorTotalAux.ValCsllAux = request.RequestDados.ValCsllPecas;
                }
                else if (request.TipoNota == "N") {
                    // Type "N" sums the ...Pecas and ...Servicos values, so a PIS of 1.50 plus
                    // 2.00 gives 3.50.
                    valoresValorTotalAux.ValPisSubtributariaAux = request.RequestDados.ValPisPecas + request.RequestDados.ValPisServicos;
                    valoresValorTotalAux.ValCofinsSubtributariaAux = request.RequestDados.ValCofinsPecas + request.RequestDados.ValCofinsServicos;
                    valoresValorTotalAux.ValCsllAux = request.RequestDados.ValCsllPecas + request.RequestDados.ValCsllServicos;
                }
            }
            return valoresValorTotalAux;
        }

        /// <summary>
        /// Called with indTotal 1, it returns codigoTributacaoS. Called with null or any other
        /// value, it returns the Bonif code, which may itself be null.
        /// </summary>
        private static int? RetornaCodigoTributacao(int? codigoTributacaoBonif, int codigoTributacaoS, int? indTotal) {
            int? codigoTributacao = codigoTributacaoBonif;
            if (indTotal == 1) {
                codigoTributacao = codigoTributacaoS;
            }
            return codigoTributacao;
        }
    }
}
