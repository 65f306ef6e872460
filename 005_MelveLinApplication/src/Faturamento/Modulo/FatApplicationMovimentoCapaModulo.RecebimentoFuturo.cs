/*
 * Imports items into the current invoice and checks a referenced invoice.
 * RealizaImportarEncomRecFuturo reads the header, then runs only if future delivery is flagged and
 * lines are selected. For each selected line of earlier simple invoices for the client, it
 * computes the quantity still pending and adds an item with the next line number, a fiscal
 * operation code and a proportional value. It also creates or updates the item's dealer record. It
 * then reloads the invoice items, may set the header contact and passes both to VerificaQtdes.
 * BtnVerificaNf looks up a referenced invoice and, for adjustment or reversal, asks for
 * confirmation before importing its data through ImportaNotaAjusteEstorno.
 */
namespace MelveLin.Application.Faturamento.Modulo
{
    using MelveLin.DTO.Models.Faturamento;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.DTO.Models.Pecas;
    using MelveLin.ExceptionManager;
    using MelveLin.Faturamento.Modulo;
    using MelveLin.Geral;
    using MelveLin.Geral.Modulos;
    using MelveLin.Infra.Modulos;
    using MelveLin.Pecas.Modulos;
    using MelveLin.Utils.CNPComponentes;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class FatApplicationMovimentoCapaModulo : BaseModulo
    {
        /// <summary>
        /// Runs the import and returns a result whose four edit flags are set to true on every path
        /// that does not throw, even when the guard below skips the import.
        /// </summary>
        public RealizaImportarEncomRecFuturoResult RealizaImportarEncomRecFuturo(RealizaImportarEncomRecFuturoRequest request)
        {
            var result = new RealizaImportarEncomRecFuturoResult();
            PecItemRevendaModulo PecItemRevendaModulo = new PecItemRevendaModulo();
            FatMovimentoItemModulo _FatMovimentoItemModulo = new FatMovimentoItemModulo();
            // The header is read before any item is added; its ContatoNfsimplesFatura may be
            // replaced later and the model is then handed to VerificaQtdes.
            var capaModel = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(request);
            var _funcoesGerais = new FuncoesGerais();
            // The date comes from the database once, so every item revenda record touched in the
            // loop gets the same timestamp.
            var dtaHoje = _funcoesGerais.DataHoraBD();
            // Stays 0 unless some returned row has a contact; only a positive value is copied to
            // the header afterwards.
            long contatoAux = 0;

            // With the flag other than 'S' or no selected lines, no query or insert happens, but
            // the reload, VerificaQtdes and the flag settings below still run.
            if (request.EncomendaEntregaFutura == 'S' && !string.IsNullOrEmpty(request.NfPecaSelecionadas))
            {

                // Quantidade is the quantity still pending delivery: the line quantity minus what
                // earlier non-cancelled future-delivery invoices for the same client and contact
                // already received of that item. If no such invoice exists, the subquery SUM is
                // null and the coalesce turns it into 0, so the whole line quantity is pending.
                var sql = @"select PIE.ITEM_ESTOQUE ItemEstoque, 
                          FMDL.CODIGO_ITEM CodigoItem, 
                          FMDL.ORDEM Ordem, 
                          PIE.DES_ITEM_ESTOQUE DesItemEstoque,  
                          PIE.CODIGO_TRIBUTACAO_E CodigoTributacaoE, 
                          PIE.POSICAO_FISCAL PosicacaoFiscal,
                          coalesce(FMDL.QUANTIDADE, 0) QtdEntregaFutura, 
                          FMDL.VAL_TOTAL_NOTA_ITEM ValTotalNotaItem, 
                          FMC.CONTATO Contato, 
                          (SUM(coalesce(FMDL.QUANTIDADE, 0)) - 
                                coalesce((SELECT SUM(coalesce(FMI2.QUANTIDADE, 0)) 
                                          FROM FAT_MOVIMENTO_ITEM FMI2, 
                                              FAT_MOVIMENTO_CAPA FMC2 
                                          WHERE FMC2.EMPRESA = :Empresa
                                            AND FMC2.REVENDA = :Revenda
                                           AND FMC2.EMPRESA = FMI2.EMPRESA 
                                           AND FMC2.REVENDA = FMI2.REVENDA 
                                           AND FMC2.NUMERO_NOTA_FISCAL = FMI2.NUMERO_NOTA_FISCAL 
                                           AND FMC2.SERIE_NOTA_FISCAL  = FMI2.SERIE_NOTA_FISCAL 
                                           AND FMC2.TIPO_TRANSACAO     = FMI2.TIPO_TRANSACAO 
                                           AND FMC2.CONTADOR           = FMI2.CONTADOR 
                                            AND FMI2.ITEM_ESTOQUE in (select PIE2.ITEM_ESTOQUE 
                                                                      from PEC_ITEM_ESTOQUE PIE2 
                                                                     where PIE2.EMPRESA = FMI2.EMPRESA 
                                                                       and PIE2.ITEM_ESTOQUE_PUB = FMDL.CODIGO_ITEM) 
                                           AND FMC2.CONTATO_NFSIMPLES_FATURA =  FMC.CONTATO 
                                          AND FMC2.ENCOMENDA_ENTREGA_FUTURA = 'S'
                                           AND FMC2.CLIENTE = :Cliente
                                            AND FMC2.STATUS <> 'C'), 0))  Quantidade   
                    FROM FAT_MOVIMENTO_DESC_LIVRE FMDL, 
                        FAT_MOVIMENTO_CAPA FMC, 
                        PEC_ITEM_ESTOQUE PIE, 
                        PEC_ITEM_REVENDA PIR 
                    where FMDL.EMPRESA = FMC.EMPRESA 
                     AND FMDL.REVENDA = FMC.REVENDA 
                    AND FMDL.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                    AND FMDL.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL 
                    AND FMDL.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL 
                    AND FMDL.CONTADOR = FMC.CONTADOR 
                    AND FMC.NF_SIMPLES_FATURA = 'S'
                    AND FMDL.EMPRESA = :Empresa
                    AND FMDL.REVENDA = :Revenda
                    AND PIE.ITEM_ESTOQUE_PUB = FMDL.CODIGO_ITEM 
                    AND PIE.EMPRESA = FMDL.EMPRESA 
                    AND PIR.EMPRESA = PIE.EMPRESA 
                    AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE 
                    AND PIR.REVENDA = :Revenda
                    AND FMDL.ORDEM IN (:itensSelecionados) 
                    AND FMDL.NUMERO_NOTA_FISCAL IN :NfsSelecionadas 
                    AND FMC.STATUS <>  'C'
                    AND FMDL.QUANTIDADE > 0.009 
                    AND FMC.CLIENTE = :Cliente
                    group by PIE.ITEM_ESTOQUE, 
                          FMDL.CODIGO_ITEM, 
                         FMDL.ORDEM, 
                          FMDL.QUANTIDADE, 
                          FMC.CONTATO, 
                          PIR.ITEM_ESTOQUE, 
                          PIE.DES_ITEM_ESTOQUE,  
                          PIE.CODIGO_TRIBUTACAO_E, 
                          PIE.POSICAO_FISCAL, 
                          coalesce(PIR.QTD_ENTREGA_FUTURA, 0), 
                          FMDL.VAL_TOTAL_NOTA_ITEM ";

                // The comma-separated selection is split into strings, so "3,5" becomes the list
                // ["3","5"] bound to the ORDEM IN list; NfsSelecionadas is bound to the invoice
                // number list as given.
                var nf_Pecas = DbContext.ObterLista<ConsultaPecaNFModel>(sql, new
                {
                    request.Empresa,
                    request.Revenda,
                    request.Cliente,
                    request.NfsSelecionadas,
                    itensSelecionados = request.NfPecaSelecionadas.Split(",").ToList()
                });

                // RetornaBrirazoOrdem gives the next free line number; it is stepped back once
                // here so the increment at the top of each loop pass yields that number for the
                // first item and consecutive numbers after it.
                var vaOrdem = _FatMovimentoItemModulo.RetornaBrirazoOrdem(request.Empresa, request.Revenda, request.NumeroNotaFiscal, request.SerieNotaFiscal, request.TipoTransacao, request.Contador);
                vaOrdem--;

                foreach (var nf_peca in nf_Pecas)
                {
                    // GetValueOrDefault with the current value keeps the previous contact when
                    // this row has none, so the last non-null contact across the rows is the one
                    // kept.
                    contatoAux = nf_peca.Contato.GetValueOrDefault(contatoAux);

                    // Incrementing first, after the step back above, makes the first row get
                    // exactly the number RetornaBrirazoOrdem returned.
                    vaOrdem++;

                    int codigoTributacaoPeca = nf_peca.CodigoTributacaoE;
                    long? posicaoFiscalPeca = nf_peca.PosicacaoFiscal;

                    // Its arguments come only from the request, so every pass looks up the same
                    // client state.
                    var UFClienteOperacao = FuncoesGerais.RetornaUFCLiente(request.Empresa, request.Revenda, request.Cliente);

                    // The code depends on the client's state, the transaction type, and this
                    // item's tax code and fiscal position, so it can differ between items.
                    var vaCodFiscOp = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(request.Empresa, request.Revenda, UFClienteOperacao,
                                        request.TipoTransacao, request.Cliente, codigoTributacaoPeca, "P", "", posicaoFiscalPeca, 0);

                    // A result of -1 stops the whole import with status 412; rows handled in
                    // earlier passes have already reached their create and update calls.
                    if (vaCodFiscOp == -1)
                    {
                        throw new BeltaroException($"[Erro 2109] Erro em RetornaCFO para o item [{nf_peca.ItemEstoque}].", statusCode: 412);
                    }

                    // The line's total value is spread over its original quantity and charged for
                    // the pending quantity only. For a total of 100 on 4 units with 3 pending, 100
                    // / 4 * 3 = 75 before rounding. The query's QUANTIDADE > 0.009 filter keeps
                    // the divisor above zero.
                    double vaValTotRealItem = CNPUtils.RoundToCNP((double)nf_peca.ValTotalNotaItem /
                        nf_peca.QtdEntregaFutura.GetValueOrDefault(0) * (double)nf_peca.Quantidade.GetValueOrDefault(0), -2);

                    // Real and invoice item values are both set to the same proportional amount,
                    // and the item is created with Calculado 'N'.
                    var fatMovimentoItem = new FatMovimentoItemModel()
                    {
                        NumeroNotaFiscal = request.NumeroNotaFiscal,
                        SerieNotaFiscal = request.SerieNotaFiscal,
                        TipoTransacao = request.TipoTransacao,
                        Ordem = vaOrdem,
                        ItemEstoque = nf_peca.ItemEstoque,
                        Quantidade = (double)nf_peca.Quantidade.GetValueOrDefault(0),
                        ValTotalRealItem = (decimal)vaValTotRealItem,
                        ValTotalNotaItem = (decimal)vaValTotRealItem,
                        OrdemTransacao = 0,
                        CodfiscalOperacao = vaCodFiscOp,
                        CodtributacaoItem = codigoTributacaoPeca,
                        Calculado = 'N'
                    };

                    //Verifica se item_estoque ja existe na PEC_ITEM_REVENDA.
                    //se nao existir inicializa o item na revenda, se existir insere a flag para atualizar a data na PEC_ITEM_REVENDA.
                    char indicadorIncluirAlterar = 'I';
                    var vaItemRevenda = PecItemRevendaModulo.ObterRegistroPecItemRevenda(request.Empresa, request.Revenda, nf_peca.ItemEstoque);
                    if (vaItemRevenda == null)
                    {
                        vaItemRevenda = PecItemRevendaModulo.InicializaItemRevenda(request.Empresa, request.Revenda, nf_peca.ItemEstoque);
                        // Only a record created here gets a first entry date; an existing record
                        // keeps its own.
                        vaItemRevenda.DtaPrimEntrada = dtaHoje;

                    }
                    else
                    {
                        indicadorIncluirAlterar = 'A';
                    }
                    // Both dates are set on either path, so the insert and the update write the
                    // same entry and stock change timestamps.
                    vaItemRevenda.DtaUltEntrada = dtaHoje;
                    vaItemRevenda.DtaEstoqueAlterado = dtaHoje;

                    //Insere novo registro PEC_ITEM_REVENDA
                    if (indicadorIncluirAlterar == 'I')
                    {
                        PecItemRevendaModulo.CriaRegistroPecItemRevenda(vaItemRevenda);
                    }
                    else // altera registro PEC_ITEM_REVENDA
                    {
                        // The second argument carries the key (company, dealer, item) that
                        // identifies which record receives the new values.
                        PecItemRevendaModulo.AlteraRegistroPecItemRevenda(vaItemRevenda, new PecItemRevendaBaseModel()
                        {
                            Empresa = request.Empresa,
                            Revenda = request.Revenda,
                            ItemEstoque = nf_peca.ItemEstoque
                        });
                    }

                    // The invoice item is written only after its item revenda record exists or has
                    // been updated for this pass.
                    _FatMovimentoItemModulo.CriaRegistroFatMovimentoItem(fatMovimentoItem);
                }

            }
            // Reads all items of the current invoice, including those present before this import,
            // and passes them to VerificaQtdes.
            var vReturnDadosPecas = _FatMovimentoItemModulo.ItensEntradaSimplificado(request.Empresa, request.Revenda, request.NumeroNotaFiscal, request.SerieNotaFiscal, request.TipoTransacao, request.Contador);
            if (contatoAux > 0)
            {
                capaModel.ContatoNfsimplesFatura = contatoAux;
            }

            // The header goes by ref with the contact possibly replaced above, so any change
            // VerificaQtdes makes to it is visible to the caller's variable.
            VerificaQtdes(ref capaModel, vReturnDadosPecas);

            result.NavManutencaoEnabled = true;
            result.BtnIncluirPecaEnabled = true;
            result.BtnExcluirPecaEnabled = true;
            result.BtnAlterarEnabled = true;

            return result;
        }

        /// <summary>
        /// Reports whether the referenced invoice exists through a colour and text pair and may
        /// import its data when the invoice is an adjustment or reversal.
        /// </summary>
        public BtnVerificaNfResult BtnVerificaNf(BtnVerificaNfRequest request)
        {
            var result = new BtnVerificaNfResult();

            var vCapa = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(request);

            // All four key parts of the referenced invoice are required; if any is missing, the
            // result is returned with no log colour, text or edit flags set.
            if (request.NfReferencialNota.HasValue && !string.IsNullOrEmpty(request.NfReferencialSerie) && !string.IsNullOrEmpty(request.NfReferencialTransacao) && request.NfReferencialContador.HasValue)
            {
                FatMovimentoCapaModulo fatMovimentoCapaModulo = new FatMovimentoCapaModulo();
                // The lookup key combines the request's company and dealer with the referenced
                // number, series, counter and transaction type.
                var model = new FatMovimentoCapaBaseModel()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    NumeroNotaFiscal = request.NfReferencialNota.Value,
                    SerieNotaFiscal = request.NfReferencialSerie,
                    Contador = request.NfReferencialContador.Value,
                    TipoTransacao = request.NfReferencialTransacao
                };
                var dadosNotaRef = fatMovimentoCapaModulo.ObterRegistroFatMovimentoCapa(model);
                if (dadosNotaRef != null)
                {
                    result.LogNfComplementarColor = "blue";
                    result.LogNfComplementarText = "Nota Fiscal Encontrada";

                    if (request.NfAjusteEstorno == 'S')
                    {
                        // With no answer yet, the method ends by throwing status 208 with a yes/no
                        // dialog. The caller is expected to send the request again with
                        // PerguntaImportarDadosNota filled.
                        if (string.IsNullOrEmpty(request.PerguntaImportarDadosNota))
                        {
                            var question = "Importar os dados desta nota?";
                            var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao(question);
                            throw new BeltaroException("Operação necessita de confirmação", 208, dialog);
                        }
                        else if (request.PerguntaImportarDadosNota == "S")
                        {
                            // The edit flags are copied from the import's result, so what the
                            // screen enables after the import depends on ImportaNotaAjusteEstorno.
                            var responseImportaNota = ImportaNotaAjusteEstorno(request);
                            result.NavManutencaoEnabled = responseImportaNota.NavManutencaoEnabled;
                            result.BtnExcluirPecaEnabled = responseImportaNota.BtnExcluirPecaEnabled;
                            result.BtnAlterarEnabled = responseImportaNota.BtnAlterarEnabled;
                            result.BtnIncluirPecaEnabled = responseImportaNota.BtnIncluirPecaEnabled;
                        }
                    }
                }
                else
                {
                    // A missing referenced invoice is reported only through the red message; no
                    // exception is raised.
                    result.LogNfComplementarColor = "red";

                    result.LogNfComplementarText = "Nota Fiscal não Encontrada";
                }
            }

            return result;
        }
    }
}
