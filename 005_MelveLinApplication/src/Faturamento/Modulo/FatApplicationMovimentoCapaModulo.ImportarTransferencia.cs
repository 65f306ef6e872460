/*
 * Imports the header data of an existing origin invoice into the invoice being edited.
 * ImportarItensNotaTransferencia loads the origin note from the transfer revenda and runs a chain
 * of checks; a failed check ends the call with a BeltaroException. It asks for confirmation by
 * throwing a code-208 exception whose payload holds two copies of request.Perguntas, one answered
 * "S" and one "N". Once the import answer is "S", it copies or zeroes dates, totals and tax fields
 * onto the current note. It then saves the note once through AlteraRegistroFatMovimentoCapa and
 * sets result.AbrirModal for the caller.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Faturamento.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Infra.Modulos;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo
    {
        /// <summary>
        /// Most of the work is a side effect. The note returned by
        /// ObterRegistroFatMovimentoCapa(request) is overwritten with values from the origin note
        /// and saved by the single save call near the end. A failed check throws before that save.
        /// When the origin client equals the revenda's own client, or the parameter and subtype
        /// gate below fails, the method returns the default result and changes nothing.
        /// </summary>
        public ImportarItensNotaTransferenciaResult ImportarItensNotaTransferencia(ImportarItensNotaTransferenciaRequest request)
        {
            // The result starts with default values. Only TipoDesconto, NotaDevolvida,
            // FatOperacaoOri, the two log fields, TotMercadoriaDevol and AbrirModal are set
            // further down.
            ImportarItensNotaTransferenciaResult result = new ImportarItensNotaTransferenciaResult();
            var pecParametroModulo = new PecParametroModulo();
            var cacContatoModulo = new CacContatoModulo();
            var fatTipoTransacaoModulo = new FatTipoTransacaoModulo();
            var funcoesGerais = new FuncoesGerais();
            var gerRevendaModulo = new GerRevendaModulo();
            var fatMovimentoItemModulo = new FatMovimentoItemModulo();
            var ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            var fatMovimentoCapaModulo = new FatMovimentoCapaModulo();
            var ofiPecaOsModulo = new OfiPecaOSModulo();

            // Today's date with no time part. It feeds the elapsed-days check for returns, becomes
            // the new entry/exit date, and becomes the document date in the non-transfer path.
            var dtoAtual = DateTime.Now.Date;

            // Transaction type of the note being edited (request.TipoTransacao), not of the origin
            // note. Its SubtipoTransacao, 84 (marked T) or 68 (marked D), chooses the rules below,
            // while tipoTransacao and nota_selecionada further down describe the origin note.
            var notaSelecionada = fatTipoTransacaoModulo.ObterRegistroFatTipoTransacao(request.TipoTransacao);

            // Parts parameters for the request's empresa and revenda. They supply the return
            // deadline, the transfer-import gate, the contact defaults and the flags that decide
            // AbrirModal.
            var parametro = pecParametroModulo.ObterRegistroPecParametro(request.Empresa, request.Revenda);
            // The note being edited and the only object saved at the end. Its Cliente and Contato
            // are also compared or reused before that.
            var fatRegistroNotaAlterado = fatMovimentoCapaModulo.ObterRegistroFatMovimentoCapa(request);

            // UF of the request's revenda, compared at the tax-copy step with the UF of the note's
            // client.
            var ufDestinatario = gerRevendaModulo.ObterUF(request.Empresa, request.Revenda);

            // Stays 0 unless the origin note is itself Tipo 83 subtype 84. A non-zero value
            // enables the already-imported check and the original-transfer fields.
            long operacao = 0;

            // Base select for the origin note, keyed by all six identifying columns; the filters
            // appended below narrow it further.
            var command = $@" {fatMovimentoCapaModulo.SelectFatMovimentoCapa}
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador";

            // Unless the flag is 'S', only origin notes with STATUS 'F' are found. With 'S',
            // status is not filtered at all.
            if (request.CkbNfRefNotaCancel != (char)83) // 83 - S
            {
                command += " and STATUS = 'F' ";
            }

            // The date is truncated to midnight in the request object itself, so the filter
            // compares a date with a date. When it is null, no filter is added and the null
            // parameter is simply not referenced.
            if (request.DtaEntradaSaidaNotaTransferencia != null)
            {
                request.DtaEntradaSaidaNotaTransferencia = request.DtaEntradaSaidaNotaTransferencia.Value.Date;
                command += $" AND DTA_ENTRADA_SAIDA = :DtaEntradaSaidaNotaTransferencia ";
            }

            // The origin note is searched in the transfer revenda (CodRevendaNotaTransferencia)
            // with the transfer number, series, type and counter, not in the request's own
            // revenda.
            var registroNotaSelecionada = DbContext.Obter<FatMovimentoCapaDadosModel>(
                command,
                new {
                    request.Empresa,
                    Revenda = request.CodRevendaNotaTransferencia,
                    NumeroNotaFiscal = request.NumeroNotaFiscalNotaTransferencia,
                    SerieNotaFiscal = request.SerieNotaFiscalNotaTransferencia,
                    TipoTransacao = request.TipoTransacaoNotaTransferencia,
                    Contador = request.ContadorNotaTransferencia,
                    request.DtaEntradaSaidaNotaTransferencia
                });

            // No match stops the import, and that includes a note with another status when the 'F'
            // filter applies.
            if (registroNotaSelecionada == null)
            {
                throw new BeltaroException("Nota de Origem (informada) não foi localizada.");
            }

            // Looks in the request's own revenda for a finalized note issued against an NFC-e
            // whose coupon number and series equal the origin's number and series.
            command = $" select " +
                      $"        NUMERO_NOTA_FISCAL NumeroNotaFiscal, " +
                      $"        SERIE_NOTA_FISCAL SerieNotaFiscal" +
                      $"     from FAT_MOVIMENTO_CAPA " +
					$" WHERE " +
					$"		EMPRESA = :Empresa" +
					$"	AND REVENDA = :Revenda" +
					$"	AND NUMERO_CUPOM = :NumeroNotaFiscalNotaTransferencia" +
					$"	AND TIPO_TRANSACAO = :TipoTransacaoNotaTransferencia " +
                    $" AND NOTA_REFERENTE_NFCE = 'S' " +
                    $" AND STATUS = 'F'" +
                    $" AND SERIE_NF_REFERENTE_NFCE = :SerieNotaFiscalNotaTransferencia ";

            var registroNotaSelecionadaSeNotaEntradaJaFoiImpressa = DbContext.Obter<ConsultaNumeroSerieNotaFiscal>(command, new {
                request.Empresa,
                request.Revenda,
                request.NumeroNotaFiscalNotaTransferencia,
                request.SerieNotaFiscalNotaTransferencia,
                request.TipoTransacaoNotaTransferencia
            });

            // The error names that invoice so it can be cancelled first; the import cannot
            // continue while it exists.
            if (registroNotaSelecionadaSeNotaEntradaJaFoiImpressa != null)
            {
                throw new BeltaroException($"[Erro 3706] Já foi Impressa uma Nota Fiscal para esta NFC-e ! \r\n " +
                    $"Cancele a Nota Fiscal nro. [{registroNotaSelecionadaSeNotaEntradaJaFoiImpressa.NumeroNotaFiscal}]/[{registroNotaSelecionadaSeNotaEntradaJaFoiImpressa.SerieNotaFiscal}] antes de devolver a NFC-e!");
            }

            // An origin whose NfeSituacao is not 'A' blocks only when the current subtype is 84.
            // Other subtypes pass this check whatever the origin's NF-e status.
            if (registroNotaSelecionada.NfeSituacao != (char)65) // 65 - A
            {
                if (notaSelecionada.SubtipoTransacao == 84)
                {
                    throw new BeltaroException("Nota Fiscal de Origem Informada não foi aprovada pela SEFAZ.");
                }
            }

            // Transaction type of the origin note. It is used to validate returns against the kind
            // of note being returned.
            var tipoTransacao = fatTipoTransacaoModulo.ObterRegistroFatTipoTransacao(registroNotaSelecionada.TipoTransacao);

            // The deadline applies only when the origin is S-N, the current subtype is 68 and the
            // parameter is positive. A null or zero deadline disables it.
            if (tipoTransacao.Tipo == 83 && tipoTransacao.SubtipoTransacao == 78) // S-N
            {
                if (notaSelecionada.SubtipoTransacao == 68) // D
                {
                    if (parametro.PrazoDevolucaoPecas > 0)
                    {
                        // Elapsed days are the difference of two OLE Automation dates, where one
                        // unit is one day. Example: deadline 30 and an origin dated midnight 31
                        // days ago gives 31 > 30, which throws unless PermissaoFuncao grants the
                        // user function 755. Exactly 30 days passes because the test is strictly
                        // greater.
                        if (
                            (dtoAtual.ToOADate() - registroNotaSelecionada.DtaEntradaSaida.ToOADate()) >
                            parametro.PrazoDevolucaoPecas
                            && !funcoesGerais.PermissaoFuncao(request.Usuario, 755)
                        )
                        {
                            throw new BeltaroException(
                                $"Devolução não pode ser efetuada.\nPrazo máximo de [{parametro.PrazoDevolucaoPecas ?? 0}] dias após a emissão da nota de venda.");
                        }
                    }
                }
            }

            // A subtype-68 note can only import from an origin of Tipo 83, whatever that origin's
            // subtype is.
            if (tipoTransacao.Tipo != 83 && notaSelecionada.SubtipoTransacao == 68) // S - D
            {
                throw new BeltaroException("Para transação do tipo Devolução deve ser realizada a importação da nota fiscal de saída.");
            }

            // The origin's service-order type and contact are kept for the pending service-note
            // check inside the return branch.
            var tipoOs = registroNotaSelecionada.TipoOs;
            var contatoNotaSelecionada = registroNotaSelecionada.Contato;
            
            // With subtype 84, the origin revenda and the destination revenda must differ.
            if (notaSelecionada.SubtipoTransacao == 84 && request.Revenda == request.CodRevendaNotaTransferencia)
            {
                throw new BeltaroException("Não é possível realizar uma transferência para a própria revenda.");
            }

            // A null client on either side counts as 0, so two null clients compare equal.
            // Everything below runs only when the origin client differs from the client returned
            // for the request's revenda; otherwise the default result is returned.
            if ((registroNotaSelecionada.Cliente ?? 0) != (gerRevendaModulo.ClienteRevenda(request.Empresa, request.Revenda) ?? 0))
            {
                // Second gate: TransfSomenteImportacao must be 83 and the current subtype 84.
                // Otherwise the method also returns the default result with nothing changed.
                if (parametro.TransfSomenteImportacao == 83 && notaSelecionada.SubtipoTransacao == 84)
                {
                    // If BuscaEmpresaRevendaDestino returns a record for the origin's client, the
                    // import is refused with that destination shown as Empresa.Revenda, for
                    // example 1.3. Only a null lookup lets the import continue.
                    var revendaVendaTransferencia = GerRevendaModulo.BuscaEmpresaRevendaDestino(registroNotaSelecionada.Cliente ?? 0, null);
                    var revendaReceberTransferencia = "";
                    
                    if (revendaVendaTransferencia != null)
                    {
                        revendaReceberTransferencia = $"{revendaVendaTransferencia.Empresa}.{revendaVendaTransferencia.Revenda}";
                        throw new BeltaroException(
                            "Importação cancelada! Nota Fiscal para revenda [" + revendaReceberTransferencia + "].");
                    }
                    // Refused when VerificaAtendimentoCampo returns more than 0 for the origin
                    // contact in the transfer revenda and PossuiPecasComTerceiros is false.
                    if (
                        VerificaAtendimentoCampo(request.Empresa, request.CodRevendaNotaTransferencia ?? 0,
                            registroNotaSelecionada.Contato ?? 0) > 0 &&
                        !ofiPecaOsModulo.PossuiPecasComTerceiros(request.Empresa, request.CodRevendaNotaTransferencia ?? 0,
                            registroNotaSelecionada.Contato ?? 0)
                    )
                    {
                        throw new BeltaroException("A devolução de peças ref. a nota informada já foi realizada.");
                    }
                    // Once the note has a client, every further import must come from that same
                    // client. A null or zero Cliente makes the comparison false and skips the
                    // check.
                    if (fatRegistroNotaAlterado.Cliente > 0 &&
                        fatRegistroNotaAlterado.Cliente != registroNotaSelecionada.Cliente)
                    {
                        throw new BeltaroException(
                            "Fornecedor da Nota Fiscal não é o mesmo da primeira Nota Fiscal Importada!");
                    }

                    // E-D
                    var devolucaoEntrada = notaSelecionada.Tipo == 69 && notaSelecionada.SubtipoTransacao == 68;
                    // An origin with any industrialization type is never treated as an entry
                    // return. That changes the client source, the totals and the
                    // original-operation fields later on.
                    if (registroNotaSelecionada.TipoIndustrializacao != null)
                    {
                        devolucaoEntrada = false;
                    }

                    if (devolucaoEntrada)
                    {
                        // Only origins tied to a service-order type are checked for a service note
                        // that still needs cancelling.
                        if (tipoOs != null)
                        {
                            long? nota = 0;
                            string item_estoque_interno = "";
                            DateTime data_transferencia = DateTime.Now;
                            string tipo_transacao1 = "";
                            // FaltaCancelarNotaServico fills nota, item_estoque_interno,
                            // data_transferencia and tipo_transacao1 through ref. Those values
                            // appear in the error below when the answer is not "S".
                            if (FaltaCancelarNotaServico( request.Empresa, request.CodRevendaNotaTransferencia ?? 0,
                                request.NumeroNotaFiscalNotaTransferencia ?? 0, request.SerieNotaFiscalNotaTransferencia,
                                request.TipoTransacaoNotaTransferencia, contatoNotaSelecionada, tipoOs, ref nota,
                                ref item_estoque_interno, ref data_transferencia, ref tipo_transacao1)
                               )
                            {
                                // On the first call there is no answer yet, so a yes/no question
                                // is thrown with code 208. Its payload carries deep copies of
                                // request.Perguntas answered "S" and "N". Sending either copy back
                                // as Perguntas skips this block on the next call.
                                if (string.IsNullOrEmpty(request.Perguntas.PerguntaContinuarDevolucacao))
                                {
                                    const string perguntaContinuarOrigem =
                                        "Atenção!\n" +
                                        "Antes de fazer a devolução da nota de peças, você deveria fazer o cancelamento da nota dos serviços da O.S.\n" +
                                        "Deseja continuar com esta devolução?\n" +
                                        "Caso você escolha a opção Sim, a O.S. não será reaberta automaticamente e você não poderá cancelar a nota dos serviços da O.S.\n" +
                                        "Caso você escolha a opção Não, este processo de importação da nota será abortado, permitindo que você saia deste programa e faça o cancelamento da nota dos serviços da O.S. antes.";
                                    var exMessage = ConfiguracoesComunsDeDialogo.PerguntaSimNao(perguntaContinuarOrigem, null,
                                        null, null, null, null);

                                    var perguntaDevolucao = new PerguntaImportarItensNotaTransferencia()
                                    {
                                        RespostaSim = request.Perguntas.DeepCopy(),
                                        RespostaNao = request.Perguntas.DeepCopy()
                                    };
                                    perguntaDevolucao.RespostaSim.PerguntaContinuarDevolucacao = "S";
                                    perguntaDevolucao.RespostaNao.PerguntaContinuarDevolucacao = "N";
                                    exMessage.InformacoesComplementares = perguntaDevolucao;

                                    throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", exMessage);

                                }
                                // Any answer other than "S" ends the import and shows the
                                // service-note data. "S" continues without the service order being
                                // reopened, as the question warns.
                                if (request.Perguntas.PerguntaContinuarDevolucacao != "S")
                                {
                                    throw new BeltaroException(
                                        $"Faça o cancelamento da nota dos serviços da O.S., antes de efetuar a entrada de devolução da nota de peças. \n" +
                                        $"Dados da nota de serviço para cancelamento:\n" +
                                        $"Nota [{nota}] \nSérie [{item_estoque_interno}] \nData [{data_transferencia}] \nTipo de Transação [{tipo_transacao1}]");
                                }
                            }
                        }
                        // TipoDesconto is 1 when CompareValue returns 1 for the origin discount
                        // against zero with tolerance 0.001, and 0 otherwise. A null discount is
                        // passed as 0.
                        if (CNPUtils.CompareValue(registroNotaSelecionada.Valdesconto ?? 0, 0, 0.001) == 1)
                        {
                            result.TipoDesconto = 1;
                        }
                        else
                        {
                            result.TipoDesconto = 0;
                        }

                        // Items of the origin note, keyed by the transfer revenda and number plus
                        // the origin's series, type and counter.
                        var movimentoItens = fatMovimentoItemModulo.ConsultaListaItemNota(new FatMovimentoItemBaseModel { Empresa = request.Empresa, Revenda = request.CodRevendaNotaTransferencia ?? 0, NumeroNotaFiscal = request.NumeroNotaFiscalNotaTransferencia ?? 0, SerieNotaFiscal = registroNotaSelecionada.SerieNotaFiscal, TipoTransacao = registroNotaSelecionada.TipoTransacao, Contador = registroNotaSelecionada.Contador});
                        var x = 0;
                        // The loop searches for the first item that still has a positive balance,
                        // breaking there or throwing once the last item is passed. Example: with
                        // three items whose balances are 0, 0 and 2, x advances to 2 and the loop
                        // breaks.
                        var itemNfRef = movimentoItens[0]??new FatMovimentoItemEntradaModel();
                        while (x < movimentoItens.Count)
                        {
                            if (itemNfRef == null)
                                itemNfRef = new FatMovimentoItemEntradaModel();
                            // Starts from the item's own quantity; it is replaced only when the
                            // balance query returns a non-null value.
                            var qtde = itemNfRef.Quantidade;
                            // Finds the stock item tied to an active ('S') substitution of this
                            // item, newest DTA_ALTERACAO first. This lets quantities posted under
                            // the substitute count against the balance.
                            var commandQuery = $@"select PIE.ITEM_ESTOQUE
                                    from PEC_ITEM_SUBSTITUIDO PIS 
                                    LEFT JOIN PEC_ITEM_ESTOQUE PIE ON PIE.ITEM_ESTOQUE_PUB = PIS.ITEM_ESTOQUE_PUB 
                                    where PIS.ITEM_ESTOQUE = :ItemEstoque
                                      AND PIS.SITUACAO = 'S'
                                    ORDER BY PIS.DTA_ALTERACAO DESC ";
                            var item_estoque_origem =
                                        DbContext.ObterScalar<int?>(commandQuery,
                                            new { itemNfRef.ItemEstoque });
                            var itemEstoqueOrigem = itemNfRef.ItemEstoque;
                            // Only a positive substitute code replaces the item's own code. With
                            // null or 0, both values of the IN list below are the same item.
                            if (item_estoque_origem.GetValueOrDefault(0)>0)
                            {
                                itemEstoqueOrigem = item_estoque_origem.GetValueOrDefault(0);
                            }
                            // Balance = quantity of this item on non-cancelled notes of the
                            // origin's operation, minus the quantity of the item or its substitute
                            // on non-cancelled notes whose FATOPERACAO_ORIGINAL is that operation.
                            // Example: 5 minus (3 + 2) = 0. Only the second SUM is coalesced, so a
                            // first SUM with no rows yields null and the item quantity stays.
                            // GER_DBVERSAO is just the FROM table.
                            commandQuery = $@"select (SELECT SUM(FMI.QUANTIDADE) QTDE
                                    FROM FAT_MOVIMENTO_ITEM FMI,
                                         FAT_MOVIMENTO_CAPA FMC
                                    WHERE FMC.EMPRESA              = :Empresa
                                    AND   FMC.REVENDA              = :Revenda
                                    AND   FMC.FATOPERACAO = :Fatoperacao
                                    AND   FMC.STATUS               <> 'C'
                                    AND   FMI.EMPRESA              = FMC.EMPRESA
                                    AND   FMI.REVENDA              = FMC.REVENDA
                                    AND   FMI.NUMERO_NOTA_FISCAL   = FMC.NUMERO_NOTA_FISCAL
                                    AND   FMI.SERIE_NOTA_FISCAL    = FMC.SERIE_NOTA_FISCAL
                                    AND   FMI.TIPO_TRANSACAO       = FMC.TIPO_TRANSACAO
                                    AND   FMI.CONTADOR             = FMC.CONTADOR
                                    AND   FMI.ITEM_ESTOQUE         = :ItemEstoque) 
                                    - 
                                    (SELECT coalesce(SUM(FMI.QUANTIDADE),0) QTDE
                                    FROM FAT_MOVIMENTO_ITEM FMI,
                                         FAT_MOVIMENTO_CAPA FMC
                                    WHERE FMC.EMPRESA              = :Empresa
                                    AND   FMC.REVENDA              = :Revenda
                                    AND   FMC.FATOPERACAO_ORIGINAL = :Fatoperacao
                                    AND   FMC.STATUS               <> 'C'
                                    AND   FMI.EMPRESA              = FMC.EMPRESA
                                    AND   FMI.REVENDA              = FMC.REVENDA
                                    AND   FMI.NUMERO_NOTA_FISCAL   = FMC.NUMERO_NOTA_FISCAL
                                    AND   FMI.SERIE_NOTA_FISCAL    = FMC.SERIE_NOTA_FISCAL
                                    AND   FMI.TIPO_TRANSACAO       = FMC.TIPO_TRANSACAO
                                    AND   FMI.CONTADOR             = FMC.CONTADOR
                                    AND   FMI.ITEM_ESTOQUE         in (:ItemEstoque, :ItemEstoqueOrigem) ) 
                                    QTDE  FROM GER_DBVERSAO ";

                            var qtde_estoque = DbContext.ObterScalar<double?>(commandQuery, new { request.Empresa, request.CodRevendaNotaTransferencia, registroNotaSelecionada.Fatoperacao, itemNfRef.ItemEstoque, ItemEstoqueOrigem = itemEstoqueOrigem });
                            if(qtde_estoque != null ) qtde = qtde_estoque.Value;

                            // A positive balance means this item still has quantity to return, so
                            // the search ends here.
                            if (qtde > 0) break;

                            x++;

                            // Moves to the next item. Running past the last one means every item's
                            // balance was zero or less.
                            if (x < movimentoItens.Count) itemNfRef = movimentoItens[x];
                            else
                            {
                                throw new BeltaroException(
                                    "A devolução de peças ref. a nota informada já foi realizada.");
                            }
                        }
                    }


                    // The original-transfer values stay 0 unless the origin is Tipo 83 subtype 84.
                    // Only then is operacao set, from the origin's Operacao with null counted as
                    // 0.
                    int? empresa_original_trans_ = 0;
                    int? revenda_original_trans_ = 0;
                    long nota_original_trans_ = 0;

                    var nota_selecionada = fatTipoTransacaoModulo.ObterRegistroFatTipoTransacao(registroNotaSelecionada.TipoTransacao);
                    if (nota_selecionada.Tipo == 83 && nota_selecionada.SubtipoTransacao == 84)
                    {
                        empresa_original_trans_ = registroNotaSelecionada.Empresa;
                        revenda_original_trans_ = registroNotaSelecionada.Revenda;
                        operacao = registroNotaSelecionada.Operacao ?? 0;
                        nota_original_trans_ = registroNotaSelecionada.NumeroNotaFiscal;
                    }

                    // Looks for a finalized note that already records this origin as its original
                    // transfer, matching the fields written below when operacao is non-zero.
                    command = @" select REVENDA 
                              from FAT_MOVIMENTO_CAPA
                             where EMPRESA_ORIGINAL_TRANS= :Empresa
                               and REVENDA_ORIGINAL_TRANS= :Revenda
                               and OPERACAO_ORIGINAL_TRANS= :Fatoperacao
                              and  STATUS = 'F' 
                               and NF_ORIGINAL_TRANS = :NfOrigem ";

                    var revenda_original_trans =
                        DbContext.ObterScalar<int?>(command,
                            new { request.Empresa, registroNotaSelecionada.Revenda, Fatoperacao = operacao, NfOrigem = registroNotaSelecionada.NumeroNotaFiscal });

                    // Both a match and a non-zero operacao are needed, so origins that are not
                    // transfers never fail here.
                    if (revenda_original_trans != null && operacao != 0)
                    {
                        throw new BeltaroException($"Nota de transferência já foi importada pela revenda [{revenda_original_trans}].");
                    }

                    // Same confirmation pattern as the service-note question, here for the import
                    // itself. The prompt shows the origin number, series and document date
                    // formatted as dd/MM/yyyy.
                    if (String.IsNullOrEmpty(request.Perguntas.PerguntaImportarNf))
                    {
                        const string perguntaContinuarOrigem =
                            "Confirma Importar NF [{0}]-[{1}] de [{2}]?";
                        var exMessage = ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                            string.Format(perguntaContinuarOrigem, registroNotaSelecionada.NumeroNotaFiscal,
                                registroNotaSelecionada.SerieNotaFiscal, registroNotaSelecionada.DtaDocumento.ToString("dd/MM/yyyy")), null,
                            null, null, null, null);

                        var perguntaImportar = new PerguntaImportarItensNotaTransferencia()
                        {
                            RespostaSim = request.Perguntas.DeepCopy(),
                            RespostaNao = request.Perguntas.DeepCopy()
                        };
                        perguntaImportar.RespostaSim.PerguntaImportarNf = "S";
                        perguntaImportar.RespostaNao.PerguntaImportarNf = "N";
                        exMessage.InformacoesComplementares = perguntaImportar;

                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", exMessage);
                    }

                    // With any value other than "S", nothing below runs. The result then returns
                    // with at most TipoDesconto set.
                    if (request.Perguntas.PerguntaImportarNf == "S")
                    {
                        // NotaDevolvida is set as soon as the import is confirmed, before any
                        // field is copied.
                        result.NotaDevolvida = true;
                        var departamento = request.DepartamentoNotaTransferencia;

                        // Without printing, a return takes the origin's access key and passes the
                        // origin operation back in FatOperacaoOri.
                        if(devolucaoEntrada && !request.ImprimirNota)
                        {
                            fatRegistroNotaAlterado.NfeChaveAcesso = registroNotaSelecionada.NfeChaveAcesso;
                            result.FatOperacaoOri = registroNotaSelecionada.Fatoperacao;
                        }

                        int? cliente = 0;
                        // Returns and industrialization keep the origin's client; otherwise the
                        // client comes from the request. That client's UF drives the tax-copy
                        // decision further down.
                        if (devolucaoEntrada || registroNotaSelecionada.TipoIndustrializacao != null)
                        {
                            cliente = registroNotaSelecionada.Cliente;
                        }
                        else
                        {
                            cliente = request.ClienteNotaTransferencia;
                        }

                        var UFCLiente = FuncoesGerais.RetornaUFCLiente(request.Empresa, request.Revenda, cliente ?? 0);

                        // A contact is created only when the note has none. It uses the parts
                        // parameter defaults, the request's user, empresa and revenda, and the
                        // chosen client.
                        if (fatRegistroNotaAlterado.Contato == null)
                        {
                            fatRegistroNotaAlterado.Contato = cacContatoModulo.NovoContato("F",
                                "DIGITACAO NF ENTRADA",
                                "P", "E", @departamento ?? 0, parametro.TipoContato ?? 0, parametro.SubTipoContato ?? 0, request.Usuario, request.Usuario, cliente ?? 0, parametro.FormaContato ?? 0, parametro.OrigemTrafego, request.Empresa,
                                request.Revenda, 0);
                        }

                        // The entry/exit date is set to today whichever branch follows.
                        fatRegistroNotaAlterado.DtaEntradaSaida = dtoAtual;

                        // Subtype 84 copies TotMercadoria, and an industrialization origin outside
                        // subtype 84 copies TotNotaFiscal into TotMercadoria; both keep the
                        // origin's document date. Otherwise subtype 68 copies TotMercadoria, any
                        // other subtype gets 0, and the document date becomes today.
                        if (notaSelecionada.SubtipoTransacao == 84 ||
                            registroNotaSelecionada.TipoIndustrializacao != null) // T
                        {
                            fatRegistroNotaAlterado.DtaDocumento = registroNotaSelecionada.DtaDocumento;
                            if (notaSelecionada.SubtipoTransacao == 84) // T
                                fatRegistroNotaAlterado.TotMercadoria = registroNotaSelecionada.TotMercadoria;
                            else
                                fatRegistroNotaAlterado.TotMercadoria = registroNotaSelecionada.TotNotaFiscal;
                        }
                        else
                        {
                            if (notaSelecionada.SubtipoTransacao == 68) // D
                            {
                                fatRegistroNotaAlterado.TotMercadoria = registroNotaSelecionada.TotMercadoria;
                            }
                            else
                            {
                                fatRegistroNotaAlterado.TotMercadoria = 0;
                            }

                            fatRegistroNotaAlterado.DtaDocumento = dtoAtual;
                        }

                        fatRegistroNotaAlterado.Modalidade = registroNotaSelecionada.Modalidade;

                        // The note is set to status 'A' before saving.
                        fatRegistroNotaAlterado.Status = 'A';

                        fatRegistroNotaAlterado.ViaTransporte = registroNotaSelecionada.ViaTransporte;

                        // FatoperacaoOriginal points back to the origin operation only for returns
                        // and industrialization. It is the column the balance query above
                        // subtracts by.
                        if (devolucaoEntrada || registroNotaSelecionada.TipoIndustrializacao != null)
                        {
                            fatRegistroNotaAlterado.FatoperacaoOriginal = registroNotaSelecionada.Fatoperacao;
                        }

                        fatRegistroNotaAlterado.Cliente = cliente;

                        fatRegistroNotaAlterado.Departamento = registroNotaSelecionada.Departamento;

                        fatRegistroNotaAlterado.NroOs = registroNotaSelecionada.NroOs;

                        if (registroNotaSelecionada.Fonte != null)
                            fatRegistroNotaAlterado.Fonte = registroNotaSelecionada.Fonte;

                        // Cost totals are zeroed. TotNotaFiscal below is kept only for an
                        // industrialization origin and is 0 in every other case.
                        fatRegistroNotaAlterado.TotCustoMedio = 0;

                        if (registroNotaSelecionada.TipoIndustrializacao != null)
                        {
                            fatRegistroNotaAlterado.TotNotaFiscal = registroNotaSelecionada.TotNotaFiscal;
                        }
                        else
                        {
                            fatRegistroNotaAlterado.TotNotaFiscal = 0;
                        }

                        fatRegistroNotaAlterado.TotCustoReposicao = 0;

                        // A printed return references the origin through the NfReferencial fields,
                        // sets NfAjusteEstorno to 'S' and reports "Nota Fiscal Encontrada" in
                        // blue. Every other case copies the origin's access key onto the note.
                        if (devolucaoEntrada && request.ImprimirNota)
                        {
                            fatRegistroNotaAlterado.NfReferencialNota = registroNotaSelecionada.NumeroNotaFiscal;
                            fatRegistroNotaAlterado.NfReferencialSerie = registroNotaSelecionada.SerieNotaFiscal;
                            fatRegistroNotaAlterado.NfReferencialContador = registroNotaSelecionada.Contador;
                            fatRegistroNotaAlterado.NfReferencialTransacao = registroNotaSelecionada.TipoTransacao;
                            fatRegistroNotaAlterado.NfeReferencialChaveAcesso = registroNotaSelecionada.NfeChaveAcesso;
                            result.LogNfComplementarText = "Nota Fiscal Encontrada";
                            result.LogNfComplementarColor = "blue";
                            fatRegistroNotaAlterado.NfAjusteEstorno = 'S';
                        }
                        else
                        {
                            fatRegistroNotaAlterado.NfeChaveAcesso = registroNotaSelecionada.NfeChaveAcesso;
                        }

                        // Operator precedence groups this as (subtype 84 and (same UF or
                        // import-tax flag 83)) or subtype 68. Example: subtype 84 with a client in
                        // another UF and the flag not 83 gives false, so the listed taxes,
                        // freight, insurance and Fatura are zeroed. The same note with the flag at
                        // 83 copies them.
                        if (
                            notaSelecionada.SubtipoTransacao == 84
                            && (UFCLiente == ufDestinatario
                            || request.ImportaImpostoNfSaidaNotaTransferecia == 83)
                            || notaSelecionada.SubtipoTransacao == 68
                        )
                        {
                            // T-S
                            fatRegistroNotaAlterado.ValBaseIpi = registroNotaSelecionada.ValBaseIpi;
                            fatRegistroNotaAlterado.TotIpi = registroNotaSelecionada.TotIpi;
                            fatRegistroNotaAlterado.ValBaseIcms = registroNotaSelecionada.ValBaseIcms;
                            fatRegistroNotaAlterado.ValIcms = registroNotaSelecionada.ValIcms;
                            fatRegistroNotaAlterado.ValIcmsDiferido = registroNotaSelecionada.ValIcmsDiferido;
                            fatRegistroNotaAlterado.ValIsento = registroNotaSelecionada.ValIsento;
                            fatRegistroNotaAlterado.ValOutrosIcms = registroNotaSelecionada.ValOutrosIcms;
                            fatRegistroNotaAlterado.ValdescontoMo = registroNotaSelecionada.ValdescontoMo;
                            fatRegistroNotaAlterado.ValBaseIss = registroNotaSelecionada.ValBaseIss;
                            fatRegistroNotaAlterado.ValIss = registroNotaSelecionada.ValIss;
                            fatRegistroNotaAlterado.ValFrete = registroNotaSelecionada.ValFrete;
                            fatRegistroNotaAlterado.ValSeguro = registroNotaSelecionada.ValSeguro;

                            fatRegistroNotaAlterado.ValEncargosFinanceiros = registroNotaSelecionada.ValEncargosFinanceiros;
                            fatRegistroNotaAlterado.ValFretePf = registroNotaSelecionada.ValFretePf;
                            fatRegistroNotaAlterado.ValIcmsFretePf = registroNotaSelecionada.ValIcmsFretePf;
                            fatRegistroNotaAlterado.ValBaseIcmRetido = registroNotaSelecionada.ValBaseIcmRetido;
                            fatRegistroNotaAlterado.ValIcmsRetido = registroNotaSelecionada.ValIcmsRetido;
                            fatRegistroNotaAlterado.Fatura = registroNotaSelecionada.Fatura;
                            fatRegistroNotaAlterado.ValIcmsOperPropria = registroNotaSelecionada.ValIcmsOperPropria;
                            fatRegistroNotaAlterado.TotCustoMedioSemIcmsret = registroNotaSelecionada.TotCustoMedioSemIcmsret;
                            fatRegistroNotaAlterado.DiferencaIcmsReduzido = registroNotaSelecionada.DiferencaIcmsReduzido;

                        }
                        else
                        {
                            fatRegistroNotaAlterado.ValBaseIpi = 0;
                            fatRegistroNotaAlterado.TotIpi = 0;
                            fatRegistroNotaAlterado.ValBaseIcms = 0;
                            fatRegistroNotaAlterado.ValIcms = 0;
                            fatRegistroNotaAlterado.ValIcmsDiferido = 0;
                            fatRegistroNotaAlterado.ValIsento = 0;
                            fatRegistroNotaAlterado.ValOutrosIcms = 0;
                            fatRegistroNotaAlterado.ValdescontoMo = 0;
                            fatRegistroNotaAlterado.ValBaseIss = 0;
                            fatRegistroNotaAlterado.ValIss = 0;
                            fatRegistroNotaAlterado.ValFrete = 0;
                            fatRegistroNotaAlterado.ValSeguro = 0;
                            fatRegistroNotaAlterado.ValFretePf = 0;
                            fatRegistroNotaAlterado.ValIcmsFretePf = 0;
                            fatRegistroNotaAlterado.ValBaseIcmRetido = 0;
                            fatRegistroNotaAlterado.ValIcmsRetido = 0;
                            fatRegistroNotaAlterado.Fatura = 0;
                            fatRegistroNotaAlterado.ValIcmsOperPropria = 0;
                            fatRegistroNotaAlterado.TotCustoMedioSemIcmsret = 0;
                            fatRegistroNotaAlterado.DiferencaIcmsReduzido = 0;
                        }

                        // Runs after the block above, so this flag alone decides the retained ICMS
                        // base and value, overriding the T-S choice. It also decides the FCP-ST
                        // pair.
                        if (request.ImportaIcmsRetidoNotaTransferencia == 83) // S
                        {
                            fatRegistroNotaAlterado.ValBaseIcmRetido = registroNotaSelecionada.ValBaseIcmRetido;
                            fatRegistroNotaAlterado.ValIcmsRetido = registroNotaSelecionada.ValIcmsRetido;
                            fatRegistroNotaAlterado.ValBcfcpSt = registroNotaSelecionada.ValBcfcpSt;
                            fatRegistroNotaAlterado.ValFcpSt = registroNotaSelecionada.ValFcpSt;
                        }
                        else
                        {
                            fatRegistroNotaAlterado.ValBaseIcmRetido = 0;
                            fatRegistroNotaAlterado.ValIcmsRetido = 0;
                            fatRegistroNotaAlterado.ValBcfcpSt = 0;
                            fatRegistroNotaAlterado.ValFcpSt = 0;
                        }

                        // The ICMS breakdowns for freight, insurance, packaging and financial
                        // charges, the siscomex fee and the net weight are reset to 0 in every
                        // confirmed import.
                        fatRegistroNotaAlterado.ValBcfcpStArecolher = 0;
                        fatRegistroNotaAlterado.ValFcpStArecolher = 0;
                        fatRegistroNotaAlterado.ValTxsiscomex = 0;
                        fatRegistroNotaAlterado.ValPesoLiquido = 0;
                        fatRegistroNotaAlterado.ValIcmsFrete = 0;
                        fatRegistroNotaAlterado.ValIcmsSeguro = 0;
                        fatRegistroNotaAlterado.ValIcmsEmbalagem = 0;
                        fatRegistroNotaAlterado.ValIcmsEncFinanceiro = 0;
                        fatRegistroNotaAlterado.BaseIcmsFrete = 0;
                        fatRegistroNotaAlterado.AliqIcmsFrete = 0;
                        fatRegistroNotaAlterado.ValIcmsOutrosFrete = 0;
                        fatRegistroNotaAlterado.ValIcmsIsentoFrete = 0;
                        fatRegistroNotaAlterado.BaseIcmsSeguro = 0;
                        fatRegistroNotaAlterado.AliqIcmsSeguro = 0;
                        fatRegistroNotaAlterado.ValIcmsOutrosSeguro = 0;
                        fatRegistroNotaAlterado.ValIcmsIsentoSeguro = 0;
                        fatRegistroNotaAlterado.BaseIcmsEmbalagem = 0;
                        fatRegistroNotaAlterado.AliqIcmsEmbalagem = 0;
                        fatRegistroNotaAlterado.ValIcmsOutrosEmbalagem = 0;
                        fatRegistroNotaAlterado.ValIcmsIsentoEmbalagem = 0;
                        fatRegistroNotaAlterado.BaseIcmsEncFinanceiro = 0;
                        fatRegistroNotaAlterado.AliqIcmsEncFinanceiro = 0;
                        fatRegistroNotaAlterado.ValIcmsOutrosEncFinanceiro = 0;
                        fatRegistroNotaAlterado.ValIcmsIsentoEncFinanceiro = 0;
                        if (request.ImportaIcmsRetidoNotaTransferencia != 83) fatRegistroNotaAlterado.ValIcmsRetido = 0;

                        // PIS/COFINS substitution, the coupon link, financial charges, income tax,
                        // IPI flags and PCC/CSLL come from the origin in every case. INSS, the
                        // currency values, total quantities and the auxiliary ICMS values are
                        // reset.
                        fatRegistroNotaAlterado.SomaIcmsRetido = registroNotaSelecionada.SomaIcmsRetido;
                        fatRegistroNotaAlterado.ValBasePisSubtributa = registroNotaSelecionada.ValBasePisSubtributa;
                        fatRegistroNotaAlterado.ValPisSubstTributaria = registroNotaSelecionada.ValPisSubstTributaria;
                        fatRegistroNotaAlterado.ValBaseCofinsSubtributa = registroNotaSelecionada.ValBaseCofinsSubtributa;
                        fatRegistroNotaAlterado.ValCofinsSubstTributa = registroNotaSelecionada.ValCofinsSubstTributa;
                        fatRegistroNotaAlterado.SomaPisCofins = registroNotaSelecionada.SomaPisCofins;
                        fatRegistroNotaAlterado.NotaReferenteCupom = registroNotaSelecionada.NotaReferenteCupom;
                        fatRegistroNotaAlterado.NumeroCupom = registroNotaSelecionada.NumeroCupom;
                        fatRegistroNotaAlterado.ValCupom = registroNotaSelecionada.ValCupom;
                        fatRegistroNotaAlterado.ValEncargosFinanceiros = registroNotaSelecionada.ValEncargosFinanceiros;
                        fatRegistroNotaAlterado.ValImpostoRenda = registroNotaSelecionada.ValImpostoRenda;
                        fatRegistroNotaAlterado.ValInssRetido = 0;
                        fatRegistroNotaAlterado.ValMoeda1 = 0;
                        fatRegistroNotaAlterado.ValMoeda2 = 0;
                        fatRegistroNotaAlterado.ValMoeda3 = 0;
                        fatRegistroNotaAlterado.TotQuantidades = 0;
                        fatRegistroNotaAlterado.CalcularIpi = registroNotaSelecionada.CalcularIpi;
                        fatRegistroNotaAlterado.SomaIpiBaseIcms = registroNotaSelecionada.SomaIpiBaseIcms;
                        fatRegistroNotaAlterado.SomaIcmretCusto = registroNotaSelecionada.SomaIcmretCusto;
                        fatRegistroNotaAlterado.BaseIcmsAuxOutros = 0;
                        fatRegistroNotaAlterado.ValorIcmsAuxOutros = 0;
                        fatRegistroNotaAlterado.ValBasePcc = registroNotaSelecionada.ValBasePcc;
                        fatRegistroNotaAlterado.ValCsll = registroNotaSelecionada.ValCsll;

                        // Origin empresa and revenda are copied only when present, so a null on
                        // the origin leaves the note's current value.
                        if (registroNotaSelecionada.RevendaOrigem != null)
                            fatRegistroNotaAlterado.RevendaOrigem = registroNotaSelecionada.RevendaOrigem;
                        if (registroNotaSelecionada.EmpresaOrigem != null)
                            fatRegistroNotaAlterado.EmpresaOrigem = registroNotaSelecionada.EmpresaOrigem;

                        // Gross merchandise of the origin for the caller. For example,
                        // TotMercadoria 900 and Valdesconto 100 give 1000, and either null counts
                        // as 0.
                        result.TotMercadoriaDevol = (registroNotaSelecionada.TotMercadoria ?? 0) + (registroNotaSelecionada.Valdesconto ?? 0);

                        fatRegistroNotaAlterado.TipoIndustrializacao = registroNotaSelecionada.TipoIndustrializacao;

                        ofiOrdemServicoModulo.ObterNroOs(registroNotaSelecionada.Empresa,
                            registroNotaSelecionada.Revenda, registroNotaSelecionada.Contato ?? 0);

                        // The original-transfer fields are written only for origins that are
                        // transfers with a non-zero operation. They are what the already-imported
                        // query above matches on later imports.
                        if (operacao != 0)
                        {
                            fatRegistroNotaAlterado.EmpresaOriginalTrans = empresa_original_trans_;
                            fatRegistroNotaAlterado.RevendaOriginalTrans = revenda_original_trans_;
                            fatRegistroNotaAlterado.OperacaoOriginalTrans = operacao;
                            fatRegistroNotaAlterado.NfOriginalTrans = nota_original_trans_;
                        }

                        // The single save of the note: every assignment above only changes the
                        // object until this call.
                        fatMovimentoCapaModulo.AlteraRegistroFatMovimentoCapa(fatRegistroNotaAlterado, request);

                        // Null becomes '0', and the character is converted to text and then to a
                        // number. So '1' gives 1 and AbrirModal 1, while '0' or null falls through
                        // to AbrirModal 2.
                        if ((registroNotaSelecionada.TipoIndustrializacao ?? '0').ToString().ToInt() > 0)
                        {
                            result.AbrirModal = 1;
                        }
                        else
                        {
                            result.AbrirModal = 2;

                            // When this parameter is not 83, AbrirModal 2 becomes 0 if
                            // BuscaItensNota returns an empty string, if ObrigaImpNotaTrans is not
                            // 78, or if the origin's subtype is 84. With the parameter at 83,
                            // AbrirModal stays 2.
                            if (parametro.PecaMaisDeUmaTributacao != 83)
                            {
                                if (String.IsNullOrEmpty(BuscaItensNota(request)))
                                {
                                    result.AbrirModal = 0;
                                }
                                if (
                                    parametro.ObrigaImpNotaTrans != 78
                                    || nota_selecionada.SubtipoTransacao == 84 // T
                                )
                                {
                                    result.AbrirModal = 0;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }
    }
}
