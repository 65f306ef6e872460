/*
 * Turns an existing invoice (a transfer, a return, an industrialization, or a CWS or simplified
 * return) into a new entry invoice. ImportaNFTransferencia works on a clone of the request. It
 * loads the source header by the caller's keys, applies permission, status and duplicate checks,
 * and creates the entry header to obtain its keys. It then builds one entry line per eligible
 * source line, with money values prorated to the quantity received, and saves the header again
 * with totals summed from the lines. FaltaCancelarNotaServico supports the return checks. Some
 * checks throw exceptions carrying yes/no dialogs, so callers must resend the request with the
 * answer filled in.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Faturamento;
using FatMovimentoItemModel = Beltaro.Automotivo.Relatorios.DTO.Requests.FatMovimentoItemModel;
using MelveLin.DTO.Models.Faturamento.Devolucao;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Modulos.Faturamento;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoImportarModulo
    {
        /// <summary>
        /// Shared by every call through this partial class part. ImportaNFTransferencia uses it to
        /// read CFOP columns for the complementary reason code and to fetch the retained-ICMS rate
        /// of a new line's CFOP.
        /// </summary>
        private readonly FatCodfiscalOperacaoModulo fatCodfiscalOperacaoModulo = new FatCodfiscalOperacaoModulo();

        /// <summary>
        /// Returns the latest finalized service invoice for the contact and O.S. type, re-read by
        /// its own number, series and transaction. It returns null when there is none.
        /// </summary>
        private DadosNfServicoComData FaltaCancelarNotaServico(int empresa, int codRevenda, long? contato, char? tipoOS)
        {
            #region SQL Obtem Nota de Serviço

            // Only finalized ('F') headers joined to their service lines for this contact and O.S.
            // type count. Grouping by transaction, series and entry/exit date makes Max return the
            // highest number per group, so one row comes back for each distinct combination, not
            // one overall.
            string strSQL = @"select Max(FMS.NUMERO_NOTA_FISCAL) NumeroNotaFiscal,
                          FMS.TIPO_TRANSACAO TipoTransacao, FMS.SERIE_NOTA_FISCAL SerieNotaFiscal,
                          FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida
                    from FAT_MOVIMENTO_SERVICO FMS
                        inner join FAT_MOVIMENTO_CAPA FMC
                                on (FMC.EMPRESA = FMS.EMPRESA
                                and FMC.REVENDA = FMS.REVENDA
                                and FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL
                                and FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL
                                and FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO
                                and FMC.CONTADOR = FMS.CONTADOR)
                    where FMS.EMPRESA = :empresa
                      and FMS.REVENDA = :codRevenda
                      and FMC.CONTATO = :contato
                      and FMC.TIPO_OS = :tipoOS
                      and FMC.STATUS = 'F'
                    group by FMS.TIPO_TRANSACAO, FMS.SERIE_NOTA_FISCAL,
                          FMC.DTA_ENTRADA_SAIDA ";

            #endregion

            // The anonymous object binds by name to :empresa, :codRevenda, :contato and :tipoOS. A
            // null contato or tipoOS compares as unknown in SQL, so no row matches and the method
            // returns null.
            var dadosNfServico = DbContext.Obter<DadosNfServicoComData>(strSQL,
                new { empresa, codRevenda, contato, tipoOS });

            // A null first result means no finalized service invoice exists for the contact and
            // O.S. type; the method then falls through to return null, so the caller sees nothing
            // left to cancel.
            if (dadosNfServico != null)
            {
                #region SQL Obtem nota de serviço se as outras vias estiver cancelada

                strSQL = @"select Max(FMS.NUMERO_NOTA_FISCAL) NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                            FMS.TIPO_TRANSACAO TipoTransacao, FMS.SERIE_NOTA_FISCAL SerieNotaFiscal,
                            FMC.DTA_ENTRADA_SAIDA DtaEntradaSaida
                      from FAT_MOVIMENTO_SERVICO FMS
                          inner join FAT_MOVIMENTO_CAPA FMC
                                  on (FMC.EMPRESA = FMS.EMPRESA
                                  and FMC.REVENDA = FMS.REVENDA
                                  and FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL
                                  and FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL
                                  and FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO
                                  and FMC.CONTADOR = FMS.CONTADOR)
                      where FMS.EMPRESA = :empresa
                        and FMS.REVENDA = :codRevenda
                        and FMC.CONTATO = :contato
                        and FMS.NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                        and FMS.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                        and FMS.TIPO_TRANSACAO = :TipoTransacao
                        and FMC.STATUS = 'F'
                      group by FMS.TIPO_TRANSACAO, FMS.SERIE_NOTA_FISCAL,
                            FMC.DTA_ENTRADA_SAIDA ";

                // The second read uses the number, series and transaction from the first row, plus
                // company, branch and contact, and its result is returned directly, null included.
                return DbContext.Obter<DadosNfServicoComData>(strSQL, new
                {
                    empresa,
                    codRevenda,
                    contato,
                    tipoOS,
                    NumeroNotaFiscal = dadosNfServico.NumeroNotaFiscal,
                    SerieNotaFiscal = dadosNfServico.SerieNotaFiscal,
                    TipoTransacao = dadosNfServico.TipoTransacao
                });

                #endregion
            }

            // Reached only when the first query found nothing.
            return null;
        }

        public FatApplicationMovimentoImportarModel ImportaNFTransferencia(
            FatApplicationMovimentoImportarModel model)
        {
            // FuncoesGerais serves the permission checks (functions 571 and 755) and the tax code
            // and fiscal benefit lookups, all within this call.
            var funcoesGerais = new FuncoesGerais();

            var tipoTransacao = new FatTipoTransacao();

            // capa reads the source header and its printed-invoice data. item reads the source
            // lines, writes grouped values back to them and inserts return lines.
            var capa = new FatMovimentoCapaModulo();

            var item = new FatMovimentoItemModulo();

            // Created with a null argument and used twice: with 'I' to create the entry header
            // before the lines, and with 'A' to update it after them. ProcessaManutencao and
            // BuscaCodigoItem also run through it.
            var fatModuloMovimentoCapa = new FatApplicationMovimentoCapaModulo(null);

            // Parts parameters of the importing company and branch supply the return deadline, the
            // transfer-by-import flag, contact defaults, supplier validation and the default stock
            // locations used further down.
            var parametro = new PecParametroModulo().ObterRegistroPecParametro(model.Empresa, model.Revenda);

            // Chooses between two item paths for the whole call. When true, source lines are
            // selected by the caller's item/order pairs, grouped per order and taxed with the
            // original line's code. When false, BuscaItens picks the items and grouping is per
            // item.
            bool usaImostoDevolucao =
                new PecParametrosDMSModulo().UsaMaisDeUmaTributacao(model.Empresa, model.Revenda);

            // The entry's own type and subtype drive most branches: Tipo 'E' with SubtipoTransacao
            // 'D' marks a return, and SubtipoTransacao 'T' marks a transfer.
            TipoSubTipoTransacaoModel tipoNotaAtual =
                tipoTransacao.ObterTipoESubTipoTransacao(model.NotaFiscalEntrada.TipoTransacao);

            // All changes go to this clone, which is returned. The incoming model stays as the
            // caller sent it.
            var manutencao = (FatApplicationMovimentoImportarModel) model.Clone();

            string strSql;

            decimal QtdeItemImporta = 0M;

            decimal QuantidadeProdutos;

            // These accumulators start at zero and collect values from each created line. After
            // the loop they overwrite the matching header totals, so lines skipped in the loop add
            // nothing.
            decimal valIcmsPartilUfRem = 0M;

            decimal valIcmsPartilUfDest = 0M;

            decimal valIcmsCombPobreza = 0M;

            decimal valBcicmsUfDest = 0M;

            decimal valBcFcp = 0M;

            decimal valBasePisSt = 0M;

            decimal valPisSubtributaria = 0M;

            decimal valBaseCofinsSt = 0M;

            decimal valCofinsSubstTributaria = 0M;

            decimal valBasePcc = 0M;

            decimal valCsll = 0M;

            decimal valImpostoRenda = 0M;

            // Becomes true only when the user answers 'N' to the import confirmation. It then
            // prevents the quantity, credit and discount totals from being recomputed.
            bool naoImportou = false;

            // Receives the source contact only when cancelled references are allowed and the
            // import is confirmed. While it is null, the contact is flagged 'N' at the end.
            long? contatoCancelIncorreta = null;

            // The return flag is first derived from the entry transaction alone.
            // Industrialization, CWS and simplified returns can change it later.
            if (tipoNotaAtual.Tipo == 'E' && tipoNotaAtual.SubtipoTransacao == 'D')
            {
                manutencao.PvEhNotaDevolucao = true;
            }

            // The permission lookup runs for every import, but the error is raised only when the
            // permission is missing and the return flag is set. Imports that are not returns are
            // therefore unaffected by function 571.
            if (!funcoesGerais.PermissaoFuncao(model.Usuario, 571) &&
                manutencao.PvEhNotaDevolucao)
            {
                throw new BeltaroParametrosRequestInvalidos(
                    "Usuário não possui permissão (função 571) para realizar devolução");
            }

            long? nfOrigemTrans = 0;

            // The importing branch's UF is compared with the client's UF to decide whether a
            // transfer copies header taxes. It is also passed to the CFOP and fiscal benefit
            // lookups.
            var siglauf =
                MelveLin.Geral.Modulos.GerRevendaModulo.GetUF(model.Empresa, model.Revenda);

            // Set on the clone before validation. If any check below throws, the clone is never
            // returned, so the mark has no effect.
            manutencao.PvNotaImportada = true;

            // The source header is read by the keys the caller put in
            // NtTransf.NotaFiscalImportacao. The checks that follow only narrow this one result
            // and never search for another.
            var nfImportacao = capa.ObterRegistroFatMovimentoCapa(model.NtTransf.NotaFiscalImportacao);

            // The located source invoice is discarded when it is not finalized, unless cancelled
            // references are allowed. It is also discarded when its exit date or department
            // differs from the values the user supplied. All of these cases end in "not located".
            if (nfImportacao != null &&
                (!model.ChkNFRefNotaCancel && nfImportacao.Status != 'F' ||
                 (model.NtTransf.DataSaiNF.HasValue &&
                  model.NtTransf.DataSaiNF.Value.Date != nfImportacao.DtaEntradaSaida.Date) ||
                 model.NtTransf.Departamento != null &&
                 model.NtTransf.Departamento != nfImportacao.Departamento))
            {
                nfImportacao = null;
            }

            if (nfImportacao == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Nota de Origem (informada) não foi localizada.");
            }

            // Asks whether a printed invoice already exists for the source's number, transaction
            // and series in the caller's company and branch. A null result passes the check below,
            // because the null-conditional comparison is false.
            var dadosNotaJaImpressa = capa.ObtarDadosNotaJaImpressa(model.Empresa, model.Revenda,
                nfImportacao.NumeroNotaFiscal, nfImportacao.TipoTransacao, nfImportacao.SerieNotaFiscal);

            // A source that already has a printed invoice for it cannot be returned until that
            // invoice is cancelled.
            if (dadosNotaJaImpressa?.NumeroNotaFiscal > 0)
            {
                throw new BeltaroParametrosRequestInvalidos(
                    $"[Erro 3706] Já foi Impressa uma Nota Fiscal para esta NFC-e ! \r\n Cancele a Nota Fiscal nro. [{dadosNotaJaImpressa.NumeroNotaFiscal}]/[{dadosNotaJaImpressa.SerieNotaFiscal}] antes de devolver a NFC-e!");
            }

            // A CWS return is recognized only when Cws is sent with PbClienteCws true; an absent
            // Cws or a null flag counts as false.
            bool devolucaoCws = model.Cws?.PbClienteCws ?? false;

            // Only transfers require SEFAZ approval of the source. CWS returns are exempt.
            if (nfImportacao.NfeSituacao != 'A' && !devolucaoCws && tipoNotaAtual.SubtipoTransacao == 'T')
            {
                throw new BeltaroParametrosRequestInvalidos(
                    "Nota Fiscal de Origem Informada não foi aprovada pela SEFAZ.");
            }

            // The source's own type and subtype decide the deadline rule, which invoices a return
            // may start from, and whether the original-transfer keys are recorded.
            var tipoNotaImportacao = tipoTransacao.ObterTipoESubTipoTransacao(nfImportacao.TipoTransacao);

            // The return deadline applies only to returns of normal outgoing sales and only when a
            // positive number of days is configured. Elapsed days are measured from the source's
            // entry/exit date against the current UTC time.
            if (tipoNotaImportacao.Tipo == 'S' && tipoNotaImportacao.SubtipoTransacao == 'N' &&
                tipoNotaAtual.SubtipoTransacao == 'D')
            {
                if (parametro.PrazoDevolucaoPecas > 0 &&
                    (DateTime.UtcNow - nfImportacao.DtaEntradaSaida).TotalDays >
                    parametro.PrazoDevolucaoPecas && funcoesGerais.PermissaoFuncao(model.Usuario, 755))
                {
                    throw new BeltaroParametrosRequestInvalidos(
                        $"Devolução não pode ser efetuada.\nPrazo máximo de [{parametro.PrazoDevolucaoPecas}] dias após a emissão da nota de venda.");
                }
            }

            // A return must import an outgoing ('S') invoice. Other entry subtypes are not limited
            // by this rule.
            if (tipoNotaImportacao.Tipo != 'S' && tipoNotaAtual.SubtipoTransacao == 'D')
            {
                throw new BeltaroParametrosRequestInvalidos(
                    "Para transação do tipo Devolução deve ser realizada a importação da nota fiscal de saída.");
            }

            // Compares the importing branch with NtTransf.CodRevenda; equal values would transfer
            // a branch onto itself. CWS returns are exempt.
            if (tipoNotaAtual.SubtipoTransacao == 'T' && model.Revenda == model.NtTransf.CodRevenda &&
                !devolucaoCws)
            {
                throw new BeltaroParametrosRequestInvalidos(
                    "Não é possível realizar uma transferência para a própria revenda.");
            }

            if (tipoNotaAtual.SubtipoTransacao == 'T')
            {
                // Applies only when TransfSomenteImportacao is 'S' (83). A transfer is refused
                // when its source client differs from the client registered for the importing
                // branch, and the message names the company and branch found for that client. If
                // revDestino is null, both are left blank.
                if (nfImportacao.Cliente != new GerRevendaModulo().ObterRevendaCliente(model.Empresa, model.Revenda)
                    && parametro.TransfSomenteImportacao == 83 && !devolucaoCws)
                {
                    var revDestino = GerRevendaModulo.BuscaEmpresaRevendaDestino(nfImportacao.Cliente.GetValueOrDefault());

                    throw new BeltaroParametrosRequestInvalidos(
                        $"Importação cancelada!Nota Fiscal para revenda [{revDestino?.Empresa}.{revDestino?.Revenda}]");
                }
            }

            // A source whose contact has a field service appointment is treated as already
            // returned, unless parts from that O.S. are with third parties.
            if (new OfiAtendimentoModulo().VerificaAtendimentoCampo(model.Empresa, nfImportacao.Contato,
                    model.NtTransf.CodRevenda) > 0
                && !new OfiPecaOSModulo().PossuiPecasComTerceiros(model.Empresa, nfImportacao.Contato,
                    model.NtTransf.CodRevenda)
            )
            {
                throw new BeltaroParametrosRequestInvalidos(
                    "A devolução de peças ref. a nota informada já foi realizada.");
            }

            // The order of these assignments matters. Industrialization clears the return flag,
            // but CWS and simplified returns set it again afterwards.
            if (nfImportacao.TipoIndustrializacao != null)
            {
                manutencao.PvEhNotaDevolucao = false;
            }

            if (devolucaoCws)
            {
                manutencao.PvEhNotaDevolucao = true;
            }

            if (model.DevolucaoSimplificada)
            {
                manutencao.PvEhNotaDevolucao = true;
            }

            if (manutencao.PvEhNotaDevolucao == true)
            {
                // A return of O.S. parts whose service invoice is still active is blocked. An
                // explicit non-'S' choice raises an error. With no choice, the user gets a yes/no
                // dialog, and 'S' (83) skips the check.
                if (nfImportacao.TipoOs != null && model.RealizarDevolucaoComNfServico != 83)
                {
                    // Looks up by the source branch (NtTransf.CodRevenda), the source contact and
                    // its O.S. type. A null result lets the return go on without asking.
                    DadosNfServicoComData notaServico = FaltaCancelarNotaServico(model.Empresa,
                        model.NtTransf.CodRevenda, nfImportacao.Contato, nfImportacao.TipoOs);

                    if (notaServico != null)
                    {
                        if (model.RealizarDevolucaoComNfServico != null)
                        {
                            throw new BeltaroParametrosRequestInvalidos(
                                "Faça o cancelamento da nota dos serviços da O.S., antes de efetuar a entrada de devolução da nota de peças. \n" +
                                $"Dados da nota de serviço para cancelamento:\n" +
                                $"Nota [{notaServico.NumeroNotaFiscal}] \n" +
                                $"Série [{notaServico.SerieNotaFiscal}] \n" +
                                $"Data [{notaServico.DtaEntradaSaida}] \n" +
                                $"Tipo de Transação [{notaServico.TipoTransacao}]");
                        }

                        throw new BeltaroException("Operação necessita de confirmação",
                            dialogo: ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                                "Atenção!\n" +
                                "Antes de fazer a devolução da nota de peças, você deveria fazer o cancelamento da nota dos serviços da O.S.\n" +
                                "Deseja continuar com esta devolução?\n" +
                                "Caso você escolha a opção Sim, a O.S. não será reaberta automaticamente e você não poderá cancelar a nota dos serviços da O.S.\n" +
                                "Caso você escolha a opção Não, este processo de importação da nota será abortado, permitindo que você saia deste programa e faça o cancelamento da nota dos serviços da O.S. antes."));
                    }
                }

                // The source lines are read here only to check open quantities. A null list
                // becomes empty, which skips the loop and so skips the 'already returned' error.
                var itensNota = item.ObterItensDaNota(model.Empresa, model.Revenda, nfImportacao.NumeroNotaFiscal,
                    nfImportacao.SerieNotaFiscal, nfImportacao.TipoTransacao, nfImportacao.Contador) ??
                                new List<FatMovimentoItemModel>();

                // cQtdItens counts down the lines not yet visited. The "already returned" error is
                // raised only when the line being checked leaves exactly one more line after it
                // with zero open quantity.
                int cQtdItens = itensNota.Count;

                foreach (var itemNota in itensNota)
                {
                    cQtdItens -= 1;

                    if (model.DevolucaoSimplificada)
                    {
                        if (model.ItensDevolucaoSimplificada == null ||
                            !model.ItensDevolucaoSimplificada.IsAny())
                        {
                            throw new BeltaroParametrosRequestInvalidos(
                                "Lista de itens do processo de devolução Simplificada (Autoshop) não informada.");
                        }

                        // An item absent from the simplified list gets 0. The error below can then
                        // fire unless the database reports a positive open balance for it.
                        QtdeItemImporta = model.ItensDevolucaoSimplificada.FirstOrDefault(
                                              (DevolucaoDadosItensNFModel x) =>
                                                  x.ItemEstoque == itemNota.ItemEstoque)
                                          ?.QuantidadeDevolucao ?? 0;
                    }
                    else if (devolucaoCws)
                    {
                        if (model.Cws?.ItensCws == null || !model.Cws.ItensCws.IsAny())
                        {
                            throw new BeltaroParametrosRequestInvalidos("Lista do CWS não informada.");
                        }

                        QtdeItemImporta = (decimal) (model.Cws.ItensCws.First(
                                                         (ItemEstoqueCws x) =>
                                                             x.ItemEstoque == itemNota.ItemEstoque)
                                                     ?.Quantidade ?? 0);
                    }
                    else
                    {
                        // Ordinary returns start from the whole quantity on the source line.
                        QtdeItemImporta = (decimal) itemNota.Quantidade;
                    }

                    // Finds the newest active ('S') substitution row for this item and returns the
                    // stock item whose public code it points to. Quantities returned under the
                    // replacement code therefore also count.
                    strSql = @"select PIE.ITEM_ESTOQUE ItemEstoque, PIS.DTA_ALTERACAO DtaAlteracao
                                  from PEC_ITEM_SUBSTITUIDO PIS
                                  LEFT JOIN PEC_ITEM_ESTOQUE PIE ON PIE.ITEM_ESTOQUE_PUB = PIS.ITEM_ESTOQUE_PUB 
                                 where PIS.ITEM_ESTOQUE = :ItemEstoque
                                   AND PIS.SITUACAO = 'S'
                                 ORDER BY PIS.DTA_ALTERACAO DESC ";

                    var itemSubstituido =
                        DbContext.Obter<ItemSubstituido>(strSql, itemNota);

                    var itensAchar = new List<int>()
                    {
                        itemNota.ItemEstoque.GetValueOrDefault()
                    };

                    // Only a positive replacement code is added; otherwise the returned-quantity
                    // sum matches this item alone.
                    if (itemSubstituido?.ItemEstoque > 0)
                    {
                        itensAchar.Add(itemSubstituido.ItemEstoque);
                    }

                    // Open quantity is the item's quantity on non-cancelled invoices of the same
                    // billing operation, minus what earlier returns referencing this exact source
                    // (number, series, transaction, counter) took under the item or its
                    // replacement. For example, 10 units sold with 4 already returned leaves 6.
                    // With no matching sale the first SUM is null, and so is the difference.
                    strSql =
                        " select (SELECT SUM(FMI.QUANTIDADE) QTDE\n" +
                        "                                        FROM FAT_MOVIMENTO_ITEM FMI,\n" +
                        "                                             FAT_MOVIMENTO_CAPA FMC\n" +
                        "                                        WHERE FMC.EMPRESA              = :Empresa\n" +
                        "                                        AND   FMC.REVENDA              = :CodRevenda\n" +
                        "                                        AND   FMC.FATOPERACAO          = :Fatoperacao\n" +
                        "                                        AND   FMC.STATUS               <> 'C'\n" +
                        "                                        AND   FMI.EMPRESA              = FMC.EMPRESA\n" +
                        "                                        AND   FMI.REVENDA              = FMC.REVENDA\n" +
                        "                                        AND   FMI.NUMERO_NOTA_FISCAL   = FMC.NUMERO_NOTA_FISCAL\n" +
                        "                                        AND   FMI.SERIE_NOTA_FISCAL    = FMC.SERIE_NOTA_FISCAL\n" +
                        "                                        AND   FMI.TIPO_TRANSACAO       = FMC.TIPO_TRANSACAO\n" +
                        "                                        AND   FMI.CONTADOR             = FMC.CONTADOR\n" +
                        "                                        AND   FMI.ITEM_ESTOQUE         = :ItemEstoque\n" +
                        "                                        -\n" +
                        "                                        (SELECT coalesce(SUM(FMI.QUANTIDADE),0) QTDE\n" +
                        "                                        FROM FAT_MOVIMENTO_ITEM FMI,\n" +
                        "                                             FAT_MOVIMENTO_CAPA FMC,\n" +
                        "                                             FAT_MOVIMENTO_ITEM_DEVOLUCAO FMD\n" +
                        "                                        WHERE FMC.EMPRESA              = :Empresa\n" +
                        "                                        AND   FMC.REVENDA              =  :CodRevenda\n" +
                        "                                        AND   FMC.STATUS               <> 'C'\n" +
                        "                                        AND   FMI.EMPRESA              = FMC.EMPRESA\n" +
                        "                                        AND   FMI.REVENDA              = FMC.REVENDA\n" +
                        "                                        AND   FMI.NUMERO_NOTA_FISCAL   = FMC.NUMERO_NOTA_FISCAL\n" +
                        "                                        AND   FMI.SERIE_NOTA_FISCAL    = FMC.SERIE_NOTA_FISCAL\n" +
                        "                                        AND   FMI.TIPO_TRANSACAO       = FMC.TIPO_TRANSACAO\n" +
                        "                                        AND   FMI.CONTADOR             = FMC.CONTADOR\n" +
                        "                                        AND   FMI.NUMERO_NOTA_FISCAL = FMD.NUMERO_NOTA_FISCAL\n" +
                        "                                        AND   FMI.SERIE_NOTA_FISCAL = FMD.SERIE_NOTA_FISCAL\n" +
                        "                                        AND   FMI.TIPO_TRANSACAO = FMD.TIPO_TRANSACAO\n" +
                        "                                        AND   FMI.CONTADOR = FMD.CONTADOR\n" +
                        "                                        AND   FMI.ORDEM = FMD.ORDEM\n" +
                        "                                        AND   FMD.NF_REFERENCIAL_NOTA      = :NumeroNotaFiscal\n" +
                        "                                        AND   FMD.NF_REFERENCIAL_SERIE     = :SerieNotaFiscal\n" +
                        "                                        AND   FMD.NF_REFERENCIAL_TRANSACAO = :TipoTransacao\n" +
                        "                                        AND   FMD.NF_REFERENCIAL_CONTADOR  = :Contador\n" +
                        "                                        AND   FMI.ITEM_ESTOQUE         in (:sLcItemEstoqueDev) ))\n" +
                        "                                        QTDE  FROM GER_DBVERSAO";

                    // No entry header exists yet, so, unlike the per-line query later, this one
                    // does not leave out the entry's own contact.
                    var qtdProdNota =
                        DbContext.ObterScalar<decimal>(strSql,
                            new
                            {
                                Empresa = model.Empresa,
                                CodRevenda = model.NtTransf.CodRevenda,
                                Fatoperacao = nfImportacao.Fatoperacao,
                                ItemEstoque = itemNota.ItemEstoque,
                                NumeroNotaFiscal = nfImportacao.NumeroNotaFiscal,
                                SerieNotaFiscal = nfImportacao.SerieNotaFiscal,
                                TipoTransacao = nfImportacao.TipoTransacao,
                                Contador = nfImportacao.Contador,
                                sLcItemEstoqueDev = itensAchar
                            });

                    // A positive open balance from the database replaces the requested quantity. A
                    // null or non-positive result keeps the value taken from the request or the
                    // line.
                    if (qtdProdNota > 0)
                    {
                        QtdeItemImporta = qtdProdNota;
                    }

                    if (QtdeItemImporta <= 0 && cQtdItens - 1 == 0)
                    {
                        throw new BeltaroParametrosRequestInvalidos(
                            "A devolução de peças ref. a nota informada já foi realizada.");
                    }
                }
            }

            int codRevendaInc = 0;

            int codEmpresaInc = 0;

            var nfOriginalTrans = 0L;

            // The original-transfer keys are filled only for outgoing transfers that are not CWS
            // returns. Otherwise they stay zero, and the duplicate check and header links below
            // are skipped.
            if (tipoNotaImportacao.Tipo == 'S' && !devolucaoCws &&
                tipoNotaImportacao.SubtipoTransacao == 'T')
            {
                codEmpresaInc = nfImportacao.Empresa;

                codRevendaInc = nfImportacao.Revenda;

                nfOrigemTrans = nfImportacao.Operacao;

                nfOriginalTrans = nfImportacao.NumeroNotaFiscal;
            }

            // Matches finalized entries whose original-transfer columns equal the source header's
            // Empresa, Revenda, Operacao and NumeroNotaFiscal, bound by property name from
            // nfImportacao.
            strSql = @"select REVENDA
                            from FAT_MOVIMENTO_CAPA
                            where EMPRESA_ORIGINAL_TRANS = :Empresa
                            and REVENDA_ORIGINAL_TRANS = :Revenda
                            and OPERACAO_ORIGINAL_TRANS = :Operacao
                            and  STATUS = 'F'
                            and NF_ORIGINAL_TRANS= :NumeroNotaFiscal ";

            // The lookup runs before any confirmation, so a duplicate transfer is refused even if
            // the caller would answer 'N'.
            int revendaCap = DbContext.ObterScalar<int>(strSql, nfImportacao);

            // A transfer is refused when another finalized entry already records the same original
            // company, branch, operation and invoice. nfOrigemTrans is nonzero only for outgoing
            // transfers.
            if (revendaCap > 0 && nfOrigemTrans != 0)
            {
                throw new BeltaroParametrosRequestInvalidos(
                    $"Nota de transferência já foi importada pela revenda [{revendaCap}].");
            }

            bool confirmacao;

            // Simplified and CWS returns never ask for confirmation.
            if (model.DevolucaoSimplificada)
            {
                confirmacao = true;
            }
            else if (devolucaoCws)
            {
                confirmacao = true;
            }
            else
            {
                confirmacao = model.ConfirmaImportacaoNf == 'S' ? true : false;

                // Any answer other than 'S' or 'N' raises a yes/no dialog, so the caller must
                // repeat the request with an answer. 'N' continues without importing.
                if (model.ConfirmaImportacaoNf != 'S' && model.ConfirmaImportacaoNf != 'N')
                {
                    throw new BeltaroException("Operação necessita de confirmação",
                        dialogo: ConfiguracoesComunsDeDialogo.PerguntaSimNao(
                            string.Format("Confirma Importar NF [{0}]-[{1}] de [{2}]?",
                                nfImportacao.NumeroNotaFiscal, nfImportacao.SerieNotaFiscal,
                                nfImportacao.DtaDocumento.ToString("dd/MM/yyyy"))));
                }
            }

            // Everything inside this branch writes data: possibly a new contact, the entry header,
            // branch stock records, e-commerce updates and grouped values on the source, plus
            // lines and return links for returns.
            if (confirmacao)
            {
                manutencao.NotaDevolvida = true;

                manutencao.CodigoDepartamento = model.NtTransf.CodDepto;

                // With the cancelled-reference option on, the source contact is remembered for the
                // contact update at the end.
                if (model.ChkNFRefNotaCancel)
                {
                    contatoCancelIncorreta = nfImportacao.Contato;
                }

                // For returns not being printed, the source access key and billing operation are
                // carried over. Printed returns instead reference the source through the
                // NfReferencial fields below.
                if (manutencao.PvEhNotaDevolucao && !model.ImprimeNota)
                {
                    manutencao.NotaFiscalEntrada.NfeChaveAcesso = nfImportacao.NfeChaveAcesso;
                }

                if (manutencao.PvEhNotaDevolucao && !model.ImprimeNota)
                {
                    manutencao.PvfatOperacaoOri = nfImportacao.Fatoperacao;
                }

                // For a CWS return, the request's return transaction replaces the entry's
                // transaction type. tpTransNfEnt captures the result for the tax, CFOP and fiscal
                // benefit lookups of every line.
                if (devolucaoCws)
                {
                    manutencao.NotaFiscalEntrada.TipoTransacao = model.Cws?.PbTransacaoRetornoCws;
                }

                string tpTransNfEnt = manutencao.NotaFiscalEntrada.TipoTransacao;

                // Industrialization and returns bill the source invoice's client. Other imports
                // use the client chosen for the transfer.
                int codCliente = (nfImportacao.TipoIndustrializacao != null || manutencao.PvEhNotaDevolucao == true)
                    ? nfImportacao.Cliente.GetValueOrDefault()
                    : model.NtTransf.CodCliente;

                // The client's UF is compared with the branch UF to decide whether a transfer
                // copies header taxes. It also selects the CFOP/UF record of each line.
                string uf = FuncoesGerais.RetornaUFCLiente(model.Empresa, model.Revenda, codCliente);


                // An entry without a contact gets a new one created for it before any invoice keys
                // are used.
                if (model.NotaFiscalEntrada.Contato == 0)
                {
                    // The check reads the incoming model, while the new contact goes to the clone.
                    // The contact is created for the billed client with the contact type, subtype,
                    // form and traffic origin from the parts parameters; a missing FormaContato
                    // becomes 0.
                    manutencao.NotaFiscalEntrada.Contato =
                        new CacContatoModulo().NovoContato("F"
                            , "DIGITACAO NF ENTRADA"
                            , "P", "E"
                            , model.CodigoDepartamento
                            , parametro.TipoContato.GetValueOrDefault()
                            , parametro.SubTipoContato.GetValueOrDefault()
                            , model.Usuario, model.Usuario, codCliente,
                            parametro.FormaContato != null
                                ? (int) parametro.FormaContato
                                : 0, parametro.OrigemTrafego
                            , model.Empresa, model.Revenda, 0, "0");
                }

                // The entry/exit date is set to the current local time for every import; only the
                // document date may come from the source.
                manutencao.NotaFiscalEntrada.DtaEntradaSaida = DateTime.Now;

                // Transfers and industrialization entries take the source document date. Transfers
                // use the merchandise total, while industrialization takes the whole invoice
                // total. Other entries are dated now.
                if (tipoNotaAtual.SubtipoTransacao == 'T' ||
                    nfImportacao.TipoIndustrializacao != null && !devolucaoCws)
                {
                    manutencao.NotaFiscalEntrada.DtaDocumento = nfImportacao.DtaDocumento;

                    if (tipoNotaAtual.SubtipoTransacao == 'T' && !devolucaoCws)
                    {
                        manutencao.NotaFiscalEntrada.TotMercadoria = nfImportacao.TotMercadoria;
                    }
                    else
                    {
                        manutencao.NotaFiscalEntrada.TotMercadoria = nfImportacao.TotNotaFiscal;
                    }
                }
                else
                {
                    // A standard return restores the gross merchandise value, meaning the net
                    // total plus the discount, for example 90.00 + 10.00 = 100.00. CWS and
                    // simplified returns start at zero and, for simplified ones, are built from
                    // the lines.
                    if (tipoNotaAtual.SubtipoTransacao == 'D' && !devolucaoCws &&
                        !model.DevolucaoSimplificada)
                    {
                        manutencao.NotaFiscalEntrada.TotMercadoria =
                            nfImportacao.TotMercadoria.GetValueOrDefault() +
                            nfImportacao.Valdesconto.GetValueOrDefault();
                    }
                    else
                    {
                        manutencao.NotaFiscalEntrada.TotMercadoria = 0M;
                    }

                    manutencao.NotaFiscalEntrada.DtaDocumento = DateTime.Now;
                }

                // Modality and transport route come from the source. The modality is also passed
                // separately to both header saves.
                manutencao.NotaFiscalEntrada.Modalidade = nfImportacao.Modalidade;

                // The entry starts with status 'A', whatever the source's status.
                manutencao.NotaFiscalEntrada.Status = 'A';

                manutencao.NotaFiscalEntrada.ViaTransporte = nfImportacao.ViaTransporte;

                if (manutencao.PvEhNotaDevolucao || nfImportacao.TipoIndustrializacao != null)
                {
                    manutencao.NotaFiscalEntrada.FatoperacaoOriginal = nfImportacao.Fatoperacao;
                }

                // The billed client chosen above becomes the entry's client. The line loop reads
                // it back through NotaFiscalEntrada.Cliente for the client and order lookups.
                manutencao.NotaFiscalEntrada.Cliente = codCliente;

                // The entry header takes the source department, while the caller's
                // NtTransf.CodDepto went to the clone's CodigoDepartamento above.
                manutencao.NotaFiscalEntrada.Departamento = nfImportacao.Departamento;

                manutencao.NotaFiscalEntrada.NroOs = nfImportacao.NroOs;

                // The source's Fonte is copied only when set, so a null source value keeps the
                // clone's value.
                if (nfImportacao.Fonte != null)
                {
                    manutencao.NotaFiscalEntrada.Fonte = nfImportacao.Fonte;
                }

                // The average cost total starts at zero and is not rebuilt from the prorated line
                // costs in this method.
                manutencao.NotaFiscalEntrada.TotCustoMedio = 0M;

                // Only industrialization carries the source invoice total; every other entry
                // starts from zero.
                if (nfImportacao.TipoIndustrializacao != null)
                {
                    manutencao.NotaFiscalEntrada.TotNotaFiscal = nfImportacao.TotNotaFiscal;
                }
                else
                {
                    manutencao.NotaFiscalEntrada.TotNotaFiscal = 0M;
                }

                // The replacement cost total is copied from the source in every case, unlike the
                // average cost above.
                manutencao.NotaFiscalEntrada.TotCustoReposicao = nfImportacao.TotCustoReposicao;

                // Outside printed returns, the else branch copies the source access key onto the
                // entry itself, including for imports that are not returns.
                if (manutencao.PvEhNotaDevolucao && model.ImprimeNota)
                {
                    manutencao.NotaFiscalEntrada.NfReferencialNota = nfImportacao.NumeroNotaFiscal;

                    manutencao.NotaFiscalEntrada.NfReferencialSerie = nfImportacao.SerieNotaFiscal;

                    manutencao.NotaFiscalEntrada.NfReferencialContador = nfImportacao.Contador;

                    manutencao.NotaFiscalEntrada.NfReferencialTransacao = nfImportacao.TipoTransacao;

                    manutencao.NotaFiscalEntrada.NfeReferencialChaveAcesso = nfImportacao.NfeChaveAcesso;
                }
                else
                {
                    manutencao.NotaFiscalEntrada.NfeChaveAcesso = nfImportacao.NfeChaveAcesso;
                }

                // Header taxes are copied for returns and for transfers within the same state, or
                // when the user asks to import the outgoing taxes. Otherwise they are zeroed.
                if (((tipoNotaAtual.SubtipoTransacao == 'T' && (uf == siglauf ||
                                                                model.NtTransf.ChkImportaImpostosNFSaida)) ||
                     tipoNotaAtual.SubtipoTransacao == 'D'))
                {
                    // Header taxes are copied as whole values from the source header, without
                    // proration.
                    manutencao.NotaFiscalEntrada.ValBaseIpi = nfImportacao.ValBaseIpi;

                    manutencao.NotaFiscalEntrada.TotIpi = nfImportacao.TotIpi;

                    manutencao.NotaFiscalEntrada.ValBaseIcms = nfImportacao.ValBaseIcms;

                    manutencao.NotaFiscalEntrada.ValIcms = nfImportacao.ValIcms;

                    manutencao.NotaFiscalEntrada.ValIcmsDiferido = nfImportacao.ValIcmsDiferido;

                    manutencao.NotaFiscalEntrada.ValIsento = nfImportacao.ValIsento;

                    manutencao.NotaFiscalEntrada.ValOutrosIcms = nfImportacao.ValOutrosIcms;

                    manutencao.NotaFiscalEntrada.ValdescontoMo = nfImportacao.ValdescontoMo;

                    manutencao.NotaFiscalEntrada.ValBaseIss = nfImportacao.ValBaseIss;

                    manutencao.NotaFiscalEntrada.ValIss = nfImportacao.ValIss;

                    manutencao.NotaFiscalEntrada.ValFrete = nfImportacao.ValFrete;

                    manutencao.NotaFiscalEntrada.ValSeguro = nfImportacao.ValSeguro;

                    manutencao.NotaFiscalEntrada.ValFretePf = nfImportacao.ValFretePf;

                    manutencao.NotaFiscalEntrada.ValIcmsFretePf = nfImportacao.ValIcmsFretePf;

                    manutencao.NotaFiscalEntrada.ValBaseIcmRetido = nfImportacao.ValBaseIcmRetido;

                    manutencao.NotaFiscalEntrada.ValIcmsRetido = nfImportacao.ValIcmsRetido;

                    manutencao.NotaFiscalEntrada.Fatura = nfImportacao.Fatura;

                    manutencao.NotaFiscalEntrada.ValIcmsOperPropria = nfImportacao.ValIcmsOperPropria;

                    manutencao.NotaFiscalEntrada.TotCustoMedioSemIcmsret =
                        nfImportacao.TotCustoMedioSemIcmsret;

                    manutencao.NotaFiscalEntrada.DiferencaIcmsReduzido = nfImportacao.DiferencaIcmsReduzido;

                    // CfopIcmsFrete has no reset in the zeroing branch, so on that path it keeps
                    // the value the clone arrived with.
                    manutencao.NotaFiscalEntrada.CfopIcmsFrete = nfImportacao.CfopIcmsFrete;
                }
                else
                {
                    manutencao.NotaFiscalEntrada.ValBaseIpi = 0M;

                    manutencao.NotaFiscalEntrada.TotIpi = 0M;

                    manutencao.NotaFiscalEntrada.ValBaseIcms = 0M;

                    manutencao.NotaFiscalEntrada.ValIcms = 0M;

                    manutencao.NotaFiscalEntrada.ValIcmsDiferido = 0M;

                    manutencao.NotaFiscalEntrada.ValIsento = 0M;

                    manutencao.NotaFiscalEntrada.ValOutrosIcms = 0M;

                    manutencao.NotaFiscalEntrada.ValdescontoMo = 0M;

                    manutencao.NotaFiscalEntrada.ValBaseIss = 0M;

                    manutencao.NotaFiscalEntrada.ValIss = 0M;

                    manutencao.NotaFiscalEntrada.ValFrete = 0M;

                    manutencao.NotaFiscalEntrada.ValSeguro = 0M;

                    manutencao.NotaFiscalEntrada.ValFretePf = 0M;

                    manutencao.NotaFiscalEntrada.ValIcmsFretePf = 0M;

                    manutencao.NotaFiscalEntrada.ValBaseIcmRetido = 0M;

                    manutencao.NotaFiscalEntrada.ValIcmsRetido = 0M;

                    manutencao.NotaFiscalEntrada.Fatura = 0;

                    manutencao.NotaFiscalEntrada.ValIcmsOperPropria = 0M;

                    manutencao.NotaFiscalEntrada.TotCustoMedioSemIcmsret = 0M;

                    manutencao.NotaFiscalEntrada.DiferencaIcmsReduzido = 0M;
                }

                // The retained-ICMS choice is applied after the block above, so it overrides that
                // block's retained-ICMS values either way.
                if (model.NtTransf.ChkImportarIcmsRetido)
                {
                    manutencao.NotaFiscalEntrada.ValBaseIcmRetido = nfImportacao.ValBaseIcmRetido;

                    manutencao.NotaFiscalEntrada.ValIcmsRetido = nfImportacao.ValIcmsRetido;

                    manutencao.NotaFiscalEntrada.ValBcfcpSt = nfImportacao.ValBcfcpSt;

                    manutencao.NotaFiscalEntrada.ValFcpSt = nfImportacao.ValFcpSt;
                }
                else
                {
                    manutencao.NotaFiscalEntrada.ValBaseIcmRetido = 0M;

                    manutencao.NotaFiscalEntrada.ValIcmsRetido = 0M;

                    manutencao.NotaFiscalEntrada.ValBcfcpSt = 0M;

                    manutencao.NotaFiscalEntrada.ValFcpSt = 0M;
                }

                // The FCP-ST to collect, SISCOMEX fee, net weight and the ICMS of freight,
                // insurance, packaging and financial charges are zeroed for every import, whatever
                // the tax rules above chose.
                manutencao.NotaFiscalEntrada.ValBcfcpStArecolher = 0M;

                manutencao.NotaFiscalEntrada.ValFcpStArecolher = 0M;

                manutencao.NotaFiscalEntrada.ValTxsiscomex = 0M;

                manutencao.NotaFiscalEntrada.ValPesoLiquido = 0M;

                manutencao.NotaFiscalEntrada.ValIcmsFrete = 0M;

                manutencao.NotaFiscalEntrada.ValIcmsSeguro = 0M;

                manutencao.NotaFiscalEntrada.ValIcmsEmbalagem = 0M;

                manutencao.NotaFiscalEntrada.ValIcmsEncFinanceiro = 0M;

                manutencao.NotaFiscalEntrada.BaseIcmsFrete = 0M;

                manutencao.NotaFiscalEntrada.AliqIcmsFrete = 0;

                manutencao.NotaFiscalEntrada.ValIcmsOutrosFrete = 0M;

                manutencao.NotaFiscalEntrada.ValIcmsIsentoFrete = 0M;

                manutencao.NotaFiscalEntrada.BaseIcmsSeguro = 0M;

                manutencao.NotaFiscalEntrada.AliqIcmsSeguro = 0;

                manutencao.NotaFiscalEntrada.ValIcmsOutrosSeguro = 0M;

                manutencao.NotaFiscalEntrada.ValIcmsIsentoSeguro = 0M;

                manutencao.NotaFiscalEntrada.BaseIcmsEmbalagem = 0M;

                manutencao.NotaFiscalEntrada.AliqIcmsEmbalagem = 0;

                manutencao.NotaFiscalEntrada.ValIcmsOutrosEmbalagem = 0M;

                manutencao.NotaFiscalEntrada.ValIcmsIsentoEmbalagem = 0M;

                manutencao.NotaFiscalEntrada.BaseIcmsEncFinanceiro = 0M;

                manutencao.NotaFiscalEntrada.AliqIcmsEncFinanceiro = 0;

                manutencao.NotaFiscalEntrada.ValIcmsOutrosEncFinanceiro = 0M;

                manutencao.NotaFiscalEntrada.ValIcmsIsentoEncFinanceiro = 0M;

                manutencao.NotaFiscalEntrada.ValIssRetido = 0M;

                // Copied now so the header created below carries them. After the loop, the
                // PIS/COFINS substitution, PCC, CSLL and income-tax values are replaced by line
                // sums, which are zero if no line is created.
                manutencao.NotaFiscalEntrada.SomaIcmsRetido = nfImportacao.SomaIcmsRetido;

                manutencao.NotaFiscalEntrada.ValBasePisSubtributa = nfImportacao.ValBasePisSubtributa;

                manutencao.NotaFiscalEntrada.ValPisSubstTributaria = nfImportacao.ValPisSubstTributaria;

                manutencao.NotaFiscalEntrada.ValBaseCofinsSubtributa = nfImportacao.ValBaseCofinsSubtributa;

                manutencao.NotaFiscalEntrada.ValCofinsSubstTributa = nfImportacao.ValCofinsSubstTributa;

                manutencao.NotaFiscalEntrada.SomaPisCofins = nfImportacao.SomaPisCofins;

                manutencao.NotaFiscalEntrada.NotaReferenteCupom = nfImportacao.NotaReferenteCupom;

                manutencao.NotaFiscalEntrada.NumeroCupom = nfImportacao.NumeroCupom;

                manutencao.NotaFiscalEntrada.ValCupom = nfImportacao.ValCupom;

                manutencao.NotaFiscalEntrada.ValEncargosFinanceiros = 0M;

                manutencao.NotaFiscalEntrada.ValImpostoRenda = nfImportacao.ValImpostoRenda;

                manutencao.NotaFiscalEntrada.ValInssRetido = 0M;

                manutencao.NotaFiscalEntrada.ValMoeda1 = 0M;

                manutencao.NotaFiscalEntrada.ValMoeda2 = 0M;

                manutencao.NotaFiscalEntrada.ValMoeda3 = 0M;

                manutencao.NotaFiscalEntrada.TotQuantidades = 0M;

                manutencao.NotaFiscalEntrada.CalcularIpi = nfImportacao.CalcularIpi;

                manutencao.NotaFiscalEntrada.SomaIpiBaseIcms = nfImportacao.SomaIpiBaseIcms;

                manutencao.NotaFiscalEntrada.SomaIcmretCusto = nfImportacao.SomaIcmretCusto;

                manutencao.NotaFiscalEntrada.BaseIcmsAuxOutros = 0M;

                manutencao.NotaFiscalEntrada.ValorIcmsAuxOutros = 0M;

                manutencao.NotaFiscalEntrada.ValBasePcc = nfImportacao.ValBasePcc;

                manutencao.NotaFiscalEntrada.ValCsll = nfImportacao.ValCsll;

                // Origin company and branch are copied only when the source has them; otherwise
                // the clone's values stay.
                if (nfImportacao.RevendaOrigem != null)
                {
                    manutencao.NotaFiscalEntrada.RevendaOrigem = nfImportacao.RevendaOrigem;
                }

                if (nfImportacao.EmpresaOrigem != null)
                {
                    manutencao.NotaFiscalEntrada.EmpresaOrigem = nfImportacao.EmpresaOrigem;
                }

                manutencao.NotaFiscalEntrada.TipoIndustrializacao = nfImportacao.TipoIndustrializacao;

                // NfImpEhOs is written on the incoming model, not on manutencao. It is true when
                // ObterNroOs returns a positive O.S. number for the source contact.
                model.NfImpEhOs = new OfiOrdemServicoModulo().ObterNroOs(nfImportacao.Empresa,
                    nfImportacao.Revenda, nfImportacao.Contato.GetValueOrDefault()) > 0;

                // With a nonzero nfOrigemTrans, the entry records the same four columns the
                // duplicate-transfer query searches, so a second import of this transfer will be
                // refused.
                if (nfOrigemTrans != 0)
                {
                    manutencao.NotaFiscalEntrada.EmpresaOriginalTrans = codEmpresaInc;

                    manutencao.NotaFiscalEntrada.RevendaOriginalTrans = codRevendaInc;

                    manutencao.NotaFiscalEntrada.OperacaoOriginalTrans = nfOrigemTrans;

                    manutencao.NotaFiscalEntrada.NfOriginalTrans = nfOriginalTrans;
                }

                // The entry header is created first, with 'I', so that it has its number, series
                // and counter. The item lines and the open-balance query below depend on those
                // keys.
                fatModuloMovimentoCapa.CriaAlteraNotaEntrada(new ManipulaNotaEntradaModel
                    {
                        RegistroAtual = manutencao.NotaFiscalEntrada,
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        UsuarioAplicacao = model.Usuario,
                        ImprimeNota = model.ImprimeNota,
                        ModuloFabrica = model.ModuloFabrica,
                        SerieNota = "EP",
                        Modalidade = manutencao.NotaFiscalEntrada.Modalidade
                    },
                    null,
                    'I');

                // ProcessaManutencao runs after the header exists and before any line is built.
                fatModuloMovimentoCapa.ProcessaManutencao(model.Empresa, model.Revenda, model.Usuario,
                    manutencao.NotaFiscalEntrada, tipoNotaAtual.SubtipoTransacao,
                    out bool gerouDev, out bool gerouRes);

                // Two tracking lists record items already turned into lines: itensBitributacao
                // keys by item and order for multiple taxation, and itensBitributacaoImportar keys
                // by item alone otherwise.
                var itensBitributacao = new List<FatApplicationMovimentoImportarItemBiTributacao>();

                var itens = new List<FatApplicationMovimentoImportarItemModel>();

                var itensImportar = new List<FatApplicationMovimentoImportarItemModel>();

                var itensBitributacaoImportar = new List<FatApplicationMovimentoImportarItemBiTributacao>();

                // Reassigned for each source line under multiple taxation. Its quantity and O.S.
                // entry number go onto the entry line later.
                var itemBitributacao = new FatApplicationMovimentoImportarItemModel();

                // Multiple taxation selects items by the caller's item/order pairs. Otherwise
                // BuscaItens applies the open-balance filter and may throw when nothing is left.
                if (usaImostoDevolucao)
                {
                    itensImportar = BuscaItensBitributacao(model.NtTransf.NotaFiscalImportacao,
                        model.ObterItensBitributacao());
                }
                else
                {
                    itens = BuscaItens(model, tipoNotaAtual.SubtipoTransacao);
                }

                // The source lines are processed in order, so repeated items are met in their
                // original sequence.
                var dtsItensNota = item
                    .ObterItensDaNota(nfImportacao.Empresa, nfImportacao.Revenda, nfImportacao.NumeroNotaFiscal,
                        nfImportacao.SerieNotaFiscal, nfImportacao.TipoTransacao, nfImportacao.Contador)
                    .OrderBy(x => x.Ordem).ToList();

                // Sums every monetary column of the source lines per item, and also per order
                // under multiple taxation. QtdItem counts the lines, so a value above 1 marks an
                // item repeated on the source.
                strSql =
                    @"select ITEM_ESTOQUE ItemEstoque, ";

                // With multiple taxation, the grouping also splits by order, so repeated items are
                // summed per line, not per item.
                if (usaImostoDevolucao)
                {
                    strSql += " ORDEM, ";
                }

                strSql +=
                    @"   COUNT(ITEM_ESTOQUE)                          QtdItem,
                                    SUM(coalesce(VAL_TOTAL_REAL_ITEM,0))         ValTotalRealItem,
                                    SUM(coalesce(VAL_TOTAL_NOTA_ITEM,0))         ValTotalNotaItem,
                                    SUM(coalesce(VAL_CUSTO_MEDIO,0))             ValCustoMedio,
                                    SUM(coalesce(VAL_CUSTO_MEDIO_SEM_ICMSRET,0)) ValCustoMedioSemIcmsret,
                                    SUM(coalesce(QUANTIDADE,0))                  QtdTotal,
                                    SUM(coalesce(VAL_DESCONTO,0))                ValDesconto,
                                    SUM(coalesce(PER_DESCONTO,0))                PerDesconto,
                                    SUM(coalesce(VAL_FRETE,0))                   ValFrete,
                                    SUM(coalesce(VAL_SEGURO,0))                  ValSeguro,
                                    SUM(coalesce(VAL_FRETE_PF,0))                ValFretePf,
                                    SUM(coalesce(VAL_ICMS_FRETE_PF,0))           ValIcmsFretePf,
                                    SUM(coalesce(VAL_ICMS,0))                    ValIcms,
                                    SUM(coalesce(VAL_ICMS_DIFERIDO,0))           ValIcmsDiferido,
                                    SUM(coalesce(VAL_ICMS_PARTIL_UF_REM,0))      ValIcmsPartilUfRem,
                                    SUM(coalesce(VAL_ICMS_PARTIL_UF_DEST,0))     ValIcmsPartilUfDest,
                                    SUM(coalesce(VAL_BCICMS_UF_DEST,0))          ValBcicmsUfDest,
                                    SUM(coalesce(VAL_ICMS_COMB_POBREZA,0))       ValIcmsCombPobreza,
                                    SUM(coalesce(VAL_BC_FCP,0))                  ValBcFcp,
                                    SUM(coalesce(VAL_IPI,0))                     ValIpi,
                                    SUM(coalesce(VAL_BASE_IPI,0))                ValBaseIpi,
                                    SUM(coalesce(VAL_CUSTO_REPOSICAO,0))         ValCustoReposicao,
                                    SUM(coalesce(VAL_CUSTO_REPOSICAO_APRAZO,0))  ValCustoReposicaoAprazo,
                                    SUM(coalesce(VAL_DEVERIA,0))                 ValDeveria,
                                    SUM(coalesce(VAL_CUSTO_MOEDA1,0))            ValCustoMoeda1,
                                    SUM(coalesce(VAL_CUSTO_MOEDA2,0))            ValCustoMoeda2,
                                    SUM(coalesce(VAL_CUSTO_MOEDA3,0))            ValCustoMoeda3,
                                    SUM(coalesce(VAL_MOEDA1,0))                  ValMoeda1,
                                    SUM(coalesce(VAL_MOEDA2,0))                  ValMoeda2,
                                    SUM(coalesce(VAL_MOEDA3,0))                  ValMoeda3,
                                    SUM(coalesce(VAL_EMBALAGEM,0))               ValEmbalagem,
                                    SUM(coalesce(VAL_DESCONTO_IRRF,0))           ValDescontoIrrf,
                                    SUM(coalesce(VAL_BASE_ICM_RETIDO,0))         ValBaseIcmRetido,
                                    SUM(coalesce(VAL_ICMS_RETIDO,0))             ValIcmsRetido,
                                    SUM(coalesce(VAL_FCP_ST,0))                  ValFcpSt,
                                    SUM(coalesce(VAL_BCFCP_ST,0))                ValBcfcpSt,
                                    SUM(coalesce(BASE_PIS,0))                    BasePis,
                                    SUM(coalesce(BASE_ICMS,0))                   BaseIcms,
                                    SUM(coalesce(BASE_COFINS,0))                 BaseCofins,
                                    SUM(coalesce(VAL_PIS,0))                     ValPis,
                                    SUM(coalesce(VAL_COFINS,0))                  ValCofins,
                                    SUM(coalesce(BASE_ICMS_AUX_OUTROS,0))        BaseIcmsAuxOutros,
                                    SUM(coalesce(VALOR_ICMS_AUX_OUTROS,0))       valorIcmsAuxOutros,
                                    SUM(coalesce(VAL_BASE_PIS_ST,0))             ValBasePisSt,
                                    SUM(coalesce(VAL_PIS_SUBTRIBUTARIA,0))       ValPisSubtributaria,
                                    SUM(coalesce(VAL_BASE_COFINS_ST,0))          ValBaseCofinsSt,
                                    SUM(coalesce(VAL_COFINS_SUBST_TRIBUTARIA,0)) ValCofinsSubstTributaria,
                                    SUM(coalesce(VAL_CSLL,0))                    ValCsll,
                                    SUM(coalesce(VAL_BASE_PCC,0))                ValBasePcc
                                from FAT_MOVIMENTO_ITEM
                                where EMPRESA          = :Empresa
                                and REVENDA            = :CodRevenda
                                and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                and SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                                and TIPO_TRANSACAO     = :TipoTransacao
                                and CONTADOR           = :Contador
                                group by ITEM_ESTOQUE ";

                // The extra ORDEM in GROUP BY must match the one added to the select list above;
                // adding one without the other would make the query invalid.
                if (usaImostoDevolucao)
                {
                    strSql += ", ORDEM ";
                }

                // Bound with the caller's CodRevenda and the source keys. The loop finds the
                // grouped row for each line by item code.
                var gridItensNota =
                    DbContext.ObterLista<FatApplicationMovimentoImportarQtdItem>(strSql,
                        new
                        {
                            Empresa = model.Empresa,
                            CodRevenda = model.NtTransf.CodRevenda,
                            NumeroNotaFiscal = nfImportacao.NumeroNotaFiscal,
                            SerieNotaFiscal = nfImportacao.SerieNotaFiscal,
                            TipoTransacao = nfImportacao.TipoTransacao,
                            Contador = nfImportacao.Contador
                        });

                foreach (var dtsItemImporta in dtsItensNota)
                {
                    // The two branches use different selections. With multiple taxation, the
                    // candidates come from the caller's item/order list. Otherwise they come from
                    // the items that still have balance to import.
                    if (usaImostoDevolucao)
                    {
                        itemBitributacao = itensImportar.FirstOrDefault((FatApplicationMovimentoImportarItemModel x) =>
                            x.ItemEstoque == dtsItemImporta.ItemEstoque &&
                            x.Ordem == dtsItemImporta.Ordem);

                        if (itemBitributacao == null)
                        {
                            continue;
                        }

                        // With multiple taxation, an item is keyed by stock item and order. The
                        // same pair is imported only once even if the source lists it again.
                        if (itensBitributacao.Where((FatApplicationMovimentoImportarItemBiTributacao x) =>
                            x.ItemEstoque == dtsItemImporta.ItemEstoque && x.Ordem == dtsItemImporta.Ordem).AsEnumerable().IsAny())
                        {
                            continue;
                        }
                    }
                    else if (!itens.Where((FatApplicationMovimentoImportarItemModel x) =>
                        x.ItemEstoque == dtsItemImporta.ItemEstoque).AsEnumerable().IsAny() ||
                        itensBitributacaoImportar.Where((FatApplicationMovimentoImportarItemBiTributacao x) =>
                        x.ItemEstoque == dtsItemImporta.ItemEstoque).AsEnumerable().IsAny())
                    {
                        // Without multiple taxation, a line is skipped when BuscaItens did not
                        // return its item or when the item already produced a line earlier in this
                        // loop.
                        continue;
                    }

                    if (model.DevolucaoSimplificada)
                    {
                        // A simplified return imports only items with a nonzero requested
                        // quantity.
                        QuantidadeProdutos = model.ItensDevolucaoSimplificada.FirstOrDefault(
                                                 (DevolucaoDadosItensNFModel x) =>
                                                     x.ItemEstoque == dtsItemImporta.ItemEstoque)
                                             ?.QuantidadeDevolucao ?? 0;

                        if (QuantidadeProdutos == 0)
                        {
                            continue;
                        }
                    }
                    else if (devolucaoCws)
                    {
                        QuantidadeProdutos = (decimal) (model.Cws.ItensCws.First((ItemEstoqueCws x) =>
                                                            x.ItemEstoque == dtsItemImporta.ItemEstoque)
                                                        ?.Quantidade ?? 0);
                    }
                    else
                    {
                        // Ordinary imports start from the full source line quantity; a return
                        // replaces it with the open balance further down.
                        QuantidadeProdutos = (decimal) dtsItemImporta.Quantidade;
                    }

                    // The divisor of every proration below: the line's own quantity, replaced by
                    // the grouped total when the item repeats.
                    decimal qtdProdutosNotaOriginal = (decimal) dtsItemImporta.Quantidade;

                    // Only returns go through the tracking, the open-balance check, the grouping
                    // of repeated items and the zero-balance skip. Other imports keep the quantity
                    // chosen just above.
                    if (manutencao.PvEhNotaDevolucao)
                    {
                        // Under multiple taxation the mark includes the order, matching the
                        // item/order check at the top of the loop; otherwise only the item is
                        // recorded.
                        if (usaImostoDevolucao)
                        {
                            itensBitributacao.Add(new FatApplicationMovimentoImportarItemBiTributacao
                            {
                                ItemEstoque = dtsItemImporta.ItemEstoque.GetValueOrDefault(),
                                Ordem = dtsItemImporta.Ordem
                            });
                        }
                        else
                        {
                            itensBitributacaoImportar.Add(new FatApplicationMovimentoImportarItemBiTributacao
                            {
                                ItemEstoque = dtsItemImporta.ItemEstoque.GetValueOrDefault()
                            });
                        }

                        strSql = @"select PIE.ITEM_ESTOQUE ItemEstoque, PIS.DTA_ALTERACAO DtaAlteracao
                                          from PEC_ITEM_SUBSTITUIDO PIS
                                          LEFT JOIN PEC_ITEM_ESTOQUE PIE ON PIE.ITEM_ESTOQUE_PUB = PIS.ITEM_ESTOQUE_PUB 
                                         where PIS.ITEM_ESTOQUE = :ItemEstoque
                                           AND PIS.SITUACAO = 'S'
                                         ORDER BY PIS.DTA_ALTERACAO DESC ";

                        // Same replacement lookup as in the validation pass, now bound by property
                        // name to the source line.
                        var itemSubstituido = DbContext.Obter<ItemSubstituido>(strSql, dtsItemImporta);

                        var itensAchar = new List<int>()
                        {
                            dtsItemImporta.ItemEstoque.GetValueOrDefault()
                        };

                        if (itemSubstituido?.ItemEstoque > 0)
                        {
                            itensAchar.Add(itemSubstituido.ItemEstoque);
                        }

                        // This is the quantity still open for return: the item quantity on
                        // non-cancelled invoices of the same billing operation, minus what earlier
                        // returns referencing this invoice already took. Returns are matched by
                        // the item code or by its current substitute. Contacts matching the entry
                        // being built are left out of both sums, so this import does not count
                        // against itself.
                        strSql = @" select (SELECT SUM(FMI.QUANTIDADE) QTDE
                                            FROM FAT_MOVIMENTO_ITEM FMI,
                                                 FAT_MOVIMENTO_CAPA FMC
                                            WHERE FMC.EMPRESA              = :Empresa
                                            AND   FMC.REVENDA              = :CodRevenda
                                            AND   FMC.FATOPERACAO          = :Fatoperacao
                                            AND   FMC.STATUS               <> 'C'
                                            AND   FMC.CONTATO   NOT IN (SELECT FM1.CONTATO FROM FAT_MOVIMENTO_CAPA FM1
                                                                                    WHERE FM1.EMPRESA = :EmpresaEnt
                                                                                    AND   FM1.REVENDA = :RevendaEnt
                                                                                    AND   FM1.CONTATO = :ContatoEnt
                                                                                    AND   FM1.SERIE_NOTA_FISCAL = :SerieNotaFiscalEnt
                                                                                    AND   FM1.TIPO_TRANSACAO = :TipoTransacaoEnt
                                                                                    AND   FM1.CONTADOR = :ContadorEnt)
                                            AND   FMI.EMPRESA              = FMC.EMPRESA
                                            AND   FMI.REVENDA              = FMC.REVENDA
                                            AND   FMI.NUMERO_NOTA_FISCAL   = FMC.NUMERO_NOTA_FISCAL
                                            AND   FMI.SERIE_NOTA_FISCAL    = FMC.SERIE_NOTA_FISCAL
                                            AND   FMI.TIPO_TRANSACAO       = FMC.TIPO_TRANSACAO
                                            AND   FMI.CONTADOR             = FMC.CONTADOR
                                            AND   FMI.ITEM_ESTOQUE         = :ItemEstoque
                                            -
                                            (SELECT coalesce(SUM(FMI.QUANTIDADE),0) QTDE
                                            FROM FAT_MOVIMENTO_ITEM FMI,
                                                 FAT_MOVIMENTO_CAPA FMC,
                                                 FAT_MOVIMENTO_ITEM_DEVOLUCAO FMD
                                            WHERE FMC.EMPRESA              = :Empresa
                                            AND   FMC.REVENDA              =  :CodRevenda
                                            AND   FMC.STATUS               <> 'C'
                                            AND   FMC.CONTATO   NOT IN (SELECT FM1.CONTATO FROM FAT_MOVIMENTO_CAPA FM1
                                                                                   WHERE FM1.EMPRESA = :EmpresaEnt
                                                                                   AND   FM1.REVENDA = :RevendaEnt
                                                                                   AND   FM1.CONTATO = :ContatoEnt
                                                                                   AND   FM1.SERIE_NOTA_FISCAL = :SerieNotaFiscalEnt
                                                                                   AND   FM1.TIPO_TRANSACAO = :TipoTransacaoEnt
                                                                                   AND   FM1.CONTADOR = :ContadorEnt)
                                            AND   FMI.EMPRESA              = FMC.EMPRESA
                                            AND   FMI.REVENDA              = FMC.REVENDA
                                            AND   FMI.NUMERO_NOTA_FISCAL   = FMC.NUMERO_NOTA_FISCAL
                                            AND   FMI.SERIE_NOTA_FISCAL    = FMC.SERIE_NOTA_FISCAL
                                            AND   FMI.TIPO_TRANSACAO       = FMC.TIPO_TRANSACAO
                                            AND   FMI.CONTADOR             = FMC.CONTADOR
                                            AND   FMI.NUMERO_NOTA_FISCAL   = FMD.NUMERO_NOTA_FISCAL
                                            AND   FMI.SERIE_NOTA_FISCAL    = FMD.SERIE_NOTA_FISCAL
                                            AND   FMI.TIPO_TRANSACAO       = FMD.TIPO_TRANSACAO
                                            AND   FMI.CONTADOR             = FMD.CONTADOR
                                            AND   FMI.ORDEM                = FMD.ORDEM
                                            AND   FMD.NF_REFERENCIAL_NOTA      = :NumeroNotaFiscal
                                            AND   FMD.NF_REFERENCIAL_SERIE     = :SerieNotaFiscal
                                            AND   FMD.NF_REFERENCIAL_TRANSACAO = :TipoTransacao
                                            AND   FMD.NF_REFERENCIAL_CONTADOR  = :Contador
                                            AND   FMI.ITEM_ESTOQUE         in (:sLcItemEstoqueDev) ))
                                            QTDE  FROM GER_DBVERSAO ";

                        // Read as double this time, and bound with the new entry's contact,
                        // series, transaction and counter, so the entry being built is left out of
                        // both sums. For example, 10 sold and 4 returned earlier gives 6, and the
                        // entry's own lines do not lower it.
                        var qtdProdNota =
                            DbContext.ObterScalar<double>(strSql,
                                new
                                {
                                    Empresa = model.Empresa,
                                    CodRevenda = model.NtTransf.CodRevenda,
                                    Fatoperacao = nfImportacao.Fatoperacao,
                                    ItemEstoque = dtsItemImporta.ItemEstoque,
                                    NumeroNotaFiscal = nfImportacao.NumeroNotaFiscal,
                                    SerieNotaFiscal = nfImportacao.SerieNotaFiscal,
                                    TipoTransacao = nfImportacao.TipoTransacao,
                                    Contador = nfImportacao.Contador,
                                    sLcItemEstoqueDev = itensAchar,
                                    EmpresaEnt = manutencao.NotaFiscalEntrada.Empresa,
                                    RevendaEnt = manutencao.NotaFiscalEntrada.Revenda,
                                    ContatoEnt = manutencao.NotaFiscalEntrada.Contato,
                                    SerieNotaFiscalEnt = manutencao.NotaFiscalEntrada.SerieNotaFiscal,
                                    TipoTransacaoEnt = manutencao.NotaFiscalEntrada.TipoTransacao,
                                    ContadorEnt = manutencao.NotaFiscalEntrada.Contador
                                });

                        // Simplified and CWS returns keep the requested quantity. Only ordinary
                        // returns take the open balance, so they receive exactly what is left.
                        if (model.DevolucaoSimplificada)
                        {
                            QuantidadeProdutos = model.ItensDevolucaoSimplificada.First(
                                                     (DevolucaoDadosItensNFModel x) =>
                                                         x.ItemEstoque == dtsItemImporta.ItemEstoque)
                                                 ?.QuantidadeDevolucao ?? 0;
                        }
                        else if (devolucaoCws)
                        {
                            QuantidadeProdutos = (decimal) (model.Cws.ItensCws.First(
                                                                (ItemEstoqueCws x) =>
                                                                    x.ItemEstoque == dtsItemImporta.ItemEstoque)
                                                            ?.Quantidade ?? 0);
                        }
                        else
                        {
                            QuantidadeProdutos = (decimal) qtdProdNota;
                        }

                        // First requires the grouped row for this item. It exists because both
                        // queries read the same source invoice.
                        var qtdItemNota = gridItensNota.First((FatApplicationMovimentoImportarQtdItem x) =>
                            x.ItemEstoque == dtsItemImporta.ItemEstoque);

                        // When the same stock item appears on several lines of the original
                        // invoice, the grouped sums replace this line's values, so one entry line
                        // carries the whole item. The per-unit proration below then divides by the
                        // grouped quantity instead of a single line's.
                        if (qtdItemNota.QtdItem > 1)
                        {
                            // For example, an item on two source lines of 2 and 3 units gives
                            // QtdTotal 5, and dividing the summed values by 5 gives the per-unit
                            // amounts.
                            qtdProdutosNotaOriginal = qtdItemNota.QtdTotal;

                            dtsItemImporta.ValTotalRealItem = qtdItemNota.ValTotalRealItem;

                            dtsItemImporta.ValTotalNotaItem = qtdItemNota.ValTotalNotaItem;

                            dtsItemImporta.ValCustoMedio = qtdItemNota.ValCustoMedio;

                            dtsItemImporta.ValCustoMedioSemIcmsret = qtdItemNota.ValCustoMedioSemIcmsret;

                            dtsItemImporta.ValDesconto = qtdItemNota.ValDesconto;

                            // The discount percentage is recomputed from the grouped totals and
                            // rounded to two places. For example, a discount of 15.00 on a line
                            // total of 300.00 gives 15 / 300 * 100 = 5.00.
                            dtsItemImporta.PerDesconto = (double) DecimalExtensions.Arredonda(
                                dtsItemImporta.ValDesconto.GetValueOrDefault() / dtsItemImporta.ValTotalNotaItem * 100, 2);

                            dtsItemImporta.ValFrete = qtdItemNota.ValFrete;

                            dtsItemImporta.ValSeguro = qtdItemNota.ValSeguro;

                            dtsItemImporta.ValFretePf = qtdItemNota.ValFretePf;

                            dtsItemImporta.ValIcmsFretePf = qtdItemNota.ValIcmsFretePf;

                            dtsItemImporta.ValIcms = qtdItemNota.ValIcms;

                            dtsItemImporta.ValIcmsDiferido = qtdItemNota.ValIcmsDiferido;

                            dtsItemImporta.ValIcmsPartilUfRem = qtdItemNota.ValIcmsPartilUfRem;

                            dtsItemImporta.ValIcmsPartilUfDest = qtdItemNota.ValIcmsPartilUfDest;

                            dtsItemImporta.ValBcicmsUfDest = qtdItemNota.ValBcicmsUfDest;

                            dtsItemImporta.ValIcmsCombPobreza = qtdItemNota.ValIcmsCombPobreza;

                            dtsItemImporta.ValBcFcp = qtdItemNota.ValBcFcp;

                            dtsItemImporta.ValIpi = qtdItemNota.ValIpi;

                            dtsItemImporta.ValBaseIpi = qtdItemNota.ValBaseIpi;

                            dtsItemImporta.ValCustoReposicao = qtdItemNota.ValCustoReposicao;

                            dtsItemImporta.ValCustoReposicaoAprazo = qtdItemNota.ValCustoReposicaoAprazo;

                            dtsItemImporta.ValDeveria = qtdItemNota.ValDeveria;

                            dtsItemImporta.ValCustoMoeda1 = qtdItemNota.ValCustoMoeda1;

                            dtsItemImporta.ValCustoMoeda2 = qtdItemNota.ValCustoMoeda2;

                            dtsItemImporta.ValCustoMoeda3 = qtdItemNota.ValCustoMoeda3;

                            dtsItemImporta.ValMoeda1 = qtdItemNota.ValMoeda1;

                            dtsItemImporta.ValMoeda2 = qtdItemNota.ValMoeda2;

                            dtsItemImporta.ValMoeda3 = qtdItemNota.ValMoeda3;

                            dtsItemImporta.ValEmbalagem = qtdItemNota.ValEmbalagem;

                            dtsItemImporta.ValDescontoIrrf = qtdItemNota.ValDescontoIrrf;

                            dtsItemImporta.ValBaseIcmRetido = qtdItemNota.ValBaseIcmRetido;

                            dtsItemImporta.ValIcmsRetido = qtdItemNota.ValIcmsRetido;

                            dtsItemImporta.ValFcpSt = qtdItemNota.ValFcpSt;

                            dtsItemImporta.ValBcfcpSt = qtdItemNota.ValBcfcpSt;

                            dtsItemImporta.BasePis = qtdItemNota.BasePis;

                            dtsItemImporta.BaseIcms = qtdItemNota.BaseIcms;

                            dtsItemImporta.BaseCofins = qtdItemNota.BaseCofins;

                            dtsItemImporta.ValPis = qtdItemNota.ValPis;

                            dtsItemImporta.ValCofins = qtdItemNota.ValCofins;

                            dtsItemImporta.BaseIcmsAuxOutros = qtdItemNota.BaseIcmsAuxOutros;

                            dtsItemImporta.ValorIcmsAuxOutros = qtdItemNota.valorIcmsAuxOutros;

                            dtsItemImporta.ValBasePisSt = qtdItemNota.ValBasePisSt;

                            dtsItemImporta.ValPisSubtributaria = qtdItemNota.ValPisSubtributaria;

                            dtsItemImporta.ValBaseCofinsSt = qtdItemNota.ValBaseCofinsSt;

                            dtsItemImporta.ValCofinsSubstTributaria = qtdItemNota.ValCofinsSubstTributaria;

                            dtsItemImporta.ValCsll = qtdItemNota.ValCsll;

                            dtsItemImporta.ValBasePcc = qtdItemNota.ValBasePcc;

                            // The grouped values are written back to the original invoice line, so
                            // the source invoice is changed here as well as the new entry.
                            item.AtualizaQtdItensNota(dtsItemImporta);
                        }

                        // If nothing is left to return for this item, no entry line is created for
                        // it. The item has already been recorded in the duplicate-tracking lists
                        // above.
                        if (MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(qtdProdNota, 0d, 0.000001f))
                        {
                            continue;
                        }
                    }

                    // The item's stock record supplies the fiscal position and the incoming and
                    // outgoing tax codes used below.
                    var pecItemEstoque =
                        new PecItemEstoqueModulo().GetPecItemEstoque(model.Empresa,
                            dtsItemImporta.ItemEstoque.GetValueOrDefault());

                    long? posicaoFiscal = pecItemEstoque.PosicaoFiscal;

                    int? codigoTributacao;

                    // For a return entry with multiple taxation, the line keeps the original
                    // line's tax code. Other return entries use the item's outgoing tax code, and
                    // all other entries use its incoming one.
                    if (usaImostoDevolucao && tipoNotaAtual.Tipo == 'E' && tipoNotaAtual.SubtipoTransacao == 'D')
                    {
                        codigoTributacao = dtsItemImporta.CodtributacaoItem;
                    }
                    else if (tipoNotaAtual.Tipo == 'E' && tipoNotaAtual.SubtipoTransacao == 'D')
                    {
                        codigoTributacao = pecItemEstoque.CodigoTributacaoS;
                    }
                    else
                    {
                        codigoTributacao = pecItemEstoque.CodigoTributacaoE;
                    }

                    // The presence indicator comes from the source contact's additional data; a
                    // missing value becomes 0.
                    int indicadorPresenca =
                        new FatDadoAdicionalModulo().RetornaIndicadorPresenca(model.Empresa, model.Revenda,
                            nfImportacao.Contato).GetValueOrDefault(0);

                    int? codTributacaoCentralizada = codigoTributacao;

                    // The calculated code depends on the entry transaction (the CWS one when
                    // replaced), the raw tax code (0 when null) and the billed client. It is
                    // stored on the line and passed to the fiscal benefit lookup.
                    int codTributacaoCalculada = funcoesGerais.RetornaCodTributacao(model.Empresa,
                        model.Revenda,
                        tpTransNfEnt,
                        codigoTributacao ?? 0,
                        codCliente,
                        null);

                    // When the new tax reference scheme is off, the CFOP lookup uses the
                    // calculated tax code instead of the raw one.
                    if (!FuncoesGerais.UtilizaNovaRefCTCFOP())
                    {
                        codTributacaoCentralizada = codTributacaoCalculada;
                    }

                    // The CFOP comes from the branch UF, the entry transaction, the billed client,
                    // the chosen tax code, the fixed 'P' argument, the fiscal position and the
                    // presence indicator.
                    int codigoFiscalOperacao = GerRetornaCodigoFiscalDeOperacao
                        .RetornaCFO(model.Empresa,
                            model.Revenda,
                            siglauf,
                            tpTransNfEnt,
                            codCliente,
                            codTributacaoCentralizada ?? 0,
                            "P",
                            "",
                            posicaoFiscal,
                            indicadorPresenca,
                            null,
                            null
                            , 0);

                    // RetornaCFO signals failure with -1. The import stops, because an item line
                    // cannot be written without a fiscal operation code.
                    if (codigoFiscalOperacao == -1)
                    {
                        throw new BeltaroParametrosRequestInvalidos(
                            $"[Erro 2109] Erro em RetornaCFO para o item [{dtsItemImporta.ItemEstoque}].");
                    }

                    // The next free order number on the entry invoice is taken from the database,
                    // not from the lines built in memory. Only lines already persisted count.
                    strSql = @"select max(ordem) ORDEM
                                      from FAT_MOVIMENTO_ITEM
                                     where EMPRESA = :Empresa
                                       and REVENDA = :Revenda
                                       and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                       and SERIE_NOTA_FISCAL  = :SerieNotaFiscal
                                       and TIPO_TRANSACAO     = :TipoTransacao
                                       and CONTADOR           = :Contador ";

                    var ordem = DbContext.ObterScalar<int>(strSql,
                        new
                        {
                            model.Empresa,
                            model.Revenda,
                            manutencao.NotaFiscalEntrada.NumeroNotaFiscal,
                            manutencao.NotaFiscalEntrada.SerieNotaFiscal,
                            manutencao.NotaFiscalEntrada.TipoTransacao,
                            manutencao.NotaFiscalEntrada.Contador
                        });

                    // The billed client's person type and tax IDs feed only the supplier
                    // validation of the order lookup below.
                    strSql =
                        @"SELECT CLI.FISJUR, FPP.CPF, FPJ.CGC
                                    FROM FAT_CLIENTE CLI
                                    LEFT JOIN fat_pessoa_fisica FPP ON FPP.CLIENTE = CLI.CLIENTE
                                    LEFT JOIN fat_pessoa_juridica FPJ ON FPJ.CLIENTE = CLI.CLIENTE
                                   WHERE CLI.CLIENTE = :Cliente ";

                    FatApplicationMovimentoCliente cliente =
                        DbContext.Obter<FatApplicationMovimentoCliente>(strSql,
                            new {manutencao.NotaFiscalEntrada.Cliente});

                    // Legal entities use their CNPJ. Anyone else uses the CPF converted to text.
                    string cpfOuCnpj = cliente.Cgc;

                    if (cliente.Fisjur != 'J')
                    {
                        cpfOuCnpj = cliente.Cpf.ToString();
                    }

                    // Candidate orders are lines for this item in this company and branch whose
                    // situation is not '3' or '9'. PedidoMontadora falls back to the order
                    // header's value cast to text.
                    strSql = @"Select PIP.PEDIDO,
                                       PIP.DTA_EMISSAO DtaEmissao,
                                       PIP.QTDE_PEDIDA QtdePedida,
                                       PPE.REVENDA,
                                       coalesce(PIP.PEDIDO_MONTADORA, cast(PPE.PEDIDO_MONTADORA as varchar(20))) PedidoMontadora
                                    from PEC_ITEM_PEDIDO PIP, PEC_PEDIDO PPE
                                   where PIP.EMPRESA      = :Empresa
                                     and PIP.REVENDA      = :Revenda
                                     and PIP.ITEM_ESTOQUE = :ItemEstoque
                                     and PIP.SITUACAO    not in ('3', '9')
                                     and PIP.EMPRESA     = PPE.EMPRESA
                                     and PIP.REVENDA     = PPE.REVENDA
                                     and PIP.PEDIDO      = PPE.PEDIDO";

                    // When supplier validation is on, the order must belong to the entry's client,
                    // except for the GM brand with a source set and one of the listed tax IDs.
                    if (parametro.ValidaFornecedorPedido == 'S')
                    {
                        if (new GerRevendaModulo(model.Empresa, model.Revenda).Marca != "GM" ||
                            string.IsNullOrWhiteSpace(model.Fonte) ||
                            (cpfOuCnpj != "59275792002799" && cpfOuCnpj != "59275792008991" &&
                             cpfOuCnpj != "59275792009700"))
                        {
                            strSql += "  and PPE.CLIENTE = :Cliente ";
                        }
                    }

                    // The ORDER BY is appended after the optional client filter, so both query
                    // variants sort by branch and issue date.
                    strSql += " order by PIP.REVENDA, PIP.DTA_EMISSAO";

                    FatApplicationMovimentoPedido pedido = DbContext.Obter<FatApplicationMovimentoPedido>(strSql,
                        new {model.Empresa, model.Revenda, pecItemEstoque.ItemEstoque, manutencao.NotaFiscalEntrada.Cliente});

                    // The order number is one past the highest order already stored. On an invoice
                    // with no lines, max(ordem) yields zero here, so the first line gets 1.
                    ordem++;

                    FatMovimentoItemModel itemEntrada = new FatMovimentoItemModel();

                    // The clone's line list is created on first use. The line is added before its
                    // fields are filled, since the list holds the same object.
                    if (manutencao.ItensNotaFiscalEntrada.IsAny() == false)
                    {
                        manutencao.ItensNotaFiscalEntrada = new List<FatMovimentoItemModel>();
                    }

                    manutencao.ItensNotaFiscalEntrada.Add(itemEntrada);

                    // Keys come from the entry header, which already has them because it was
                    // created before the loop.
                    itemEntrada.Empresa = manutencao.NotaFiscalEntrada.Empresa;

                    itemEntrada.Revenda = manutencao.NotaFiscalEntrada.Revenda;

                    itemEntrada.NumeroNotaFiscal = manutencao.NotaFiscalEntrada.NumeroNotaFiscal;

                    itemEntrada.SerieNotaFiscal = manutencao.NotaFiscalEntrada.SerieNotaFiscal;

                    itemEntrada.TipoTransacao = manutencao.NotaFiscalEntrada.TipoTransacao;

                    itemEntrada.Contador = manutencao.NotaFiscalEntrada.Contador;

                    itemEntrada.Ordem = ordem;

                    // The quantity is stored as double, while the prorations below use the decimal
                    // QuantidadeProdutos.
                    itemEntrada.Quantidade = (double) QuantidadeProdutos;

                    // Every monetary field on the new line is prorated by unit: the original value
                    // divided by the original quantity, times the quantity received. For example,
                    // a line of 4 units with a total of 200.00, received as 3 units, becomes
                    // 200.00 / 4 * 3 = 150.00. qtdProdutosNotaOriginal must therefore be nonzero;
                    // it is either the line's own quantity or, for repeated items, the grouped
                    // total.
                    itemEntrada.ValTotalRealItem =
                        dtsItemImporta.ValTotalRealItem / qtdProdutosNotaOriginal * QuantidadeProdutos;

                    itemEntrada.ValTotalNotaItem =
                        dtsItemImporta.ValTotalNotaItem / qtdProdutosNotaOriginal * QuantidadeProdutos;

                    itemEntrada.OrdemTransacao = 0;

                    itemEntrada.CodfiscalOperacao = codigoFiscalOperacao;

                    // The item code on the line comes from BuscaCodigoItem for the source's
                    // transaction type, so it can differ from the source item. The stock records
                    // below use this code.
                    itemEntrada.ItemEstoque = fatModuloMovimentoCapa.BuscaCodigoItem(model.Empresa,
                        model.Revenda,
                        dtsItemImporta.ItemEstoque.GetValueOrDefault(),
                        tipoNotaImportacao.TipoTransacao);

                    itemEntrada.TipoPedido = dtsItemImporta.TipoPedido;

                    itemEntrada.Calculado = 'N';

                    itemEntrada.AtualizaDemanda = dtsItemImporta.AtualizaDemanda;

                    itemEntrada.ValCustoMedio =
                        (dtsItemImporta.ValCustoMedio / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValDesconto =
                        (dtsItemImporta.ValDesconto / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    // The percentage is copied, not prorated, because a percentage does not scale
                    // with quantity.
                    itemEntrada.PerDesconto = dtsItemImporta.PerDesconto;

                    itemEntrada.ValFrete =
                        (dtsItemImporta.ValFrete / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValSeguro =
                        (dtsItemImporta.ValSeguro / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValFretePf =
                        (dtsItemImporta.ValFretePf / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValIcmsFretePf =
                        (dtsItemImporta.ValIcmsFretePf / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValIcms =
                        (dtsItemImporta.ValIcms / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValIcmsDiferido =
                        (dtsItemImporta.ValIcmsDiferido / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    if (manutencao.PvEhNotaDevolucao)
                    {
                        if (model.DevolucaoSimplificada)
                        {
                            // For a simplified return the header started at zero merchandise, so
                            // it accumulates each created line's invoice value.
                            manutencao.NotaFiscalEntrada.TotMercadoria +=
                                itemEntrada.ValTotalNotaItem;
                        }

                        // The fiscal benefit code is looked up only for returns. The lookup uses
                        // the caller's supplier (0 when absent), the calculated tax code, the
                        // entry transaction, the branch UF, the fiscal position as text (empty
                        // when null) and the presence indicator.
                        itemEntrada.CodBenefFiscalRbc = funcoesGerais.RetornaCodBenefFiscalRBC(model.Empresa,
                            model.Revenda,
                            model.Fornecedor.GetValueOrDefault(), codTributacaoCalculada, tpTransNfEnt, siglauf,
                            pecItemEstoque.PosicaoFiscal == null
                                ? ""
                                : pecItemEstoque.PosicaoFiscal.ToString(), indicadorPresenca);
                    }

                    // With multiple taxation, the quantity picked for this item/order overrides
                    // the prorated QuantidadeProdutos on the line. The monetary values above stay
                    // prorated by the earlier quantity.
                    if (usaImostoDevolucao)
                    {
                        itemEntrada.NroLancamentoOs = itemBitributacao.NroLancamentoOs;

                        itemEntrada.Quantidade = itemBitributacao.Quantidade;
                    }

                    // The looked-up order is attached first; a non-empty order on the source line
                    // replaces it further down.
                    if ((pedido != null))
                    {
                        itemEntrada.Pedido = pedido.Pedido;

                        itemEntrada.RevendaPedido = pedido.Revenda;
                    }

                    // Stays empty unless the source code matches one of the two CFOP columns. Both
                    // lookups use the source line's CFOP, not the new one.
                    string tempCodMotRestConf = "";

                    if (manutencao.PvEhNotaDevolucao && !string.IsNullOrWhiteSpace(dtsItemImporta.CodMotRestComplTab57))
                    {
                        // The return keeps the complementary reason code paired with the original
                        // one. If the original line carried the CFOP's restitution code, the
                        // complement code is used, and the reverse also holds. Any other value
                        // leaves an empty code.
                        if (dtsItemImporta.CodMotRestComplTab57 == fatCodfiscalOperacaoModulo.BuscaNoCFOP(
                            model.Empresa, model.Revenda, dtsItemImporta.CodfiscalOperacao.GetValueOrDefault(),
                            "COD_MOT_REST_COMPL"))
                        {
                            tempCodMotRestConf = fatCodfiscalOperacaoModulo.BuscaNoCFOP(model.Empresa,
                                model.Revenda, dtsItemImporta.CodfiscalOperacao.GetValueOrDefault(),
                                "COD_MOT_COMPL_TAB57");
                        }
                        else if (dtsItemImporta.CodMotRestComplTab57 == fatCodfiscalOperacaoModulo.BuscaNoCFOP(
                            model.Empresa, model.Revenda, dtsItemImporta.CodfiscalOperacao.GetValueOrDefault(),
                            "COD_MOT_COMPL_TAB57"))
                        {
                            tempCodMotRestConf = fatCodfiscalOperacaoModulo.BuscaNoCFOP(model.Empresa,
                                model.Revenda, dtsItemImporta.CodfiscalOperacao.GetValueOrDefault(),
                                "COD_MOT_REST_COMPL");
                        }

                        itemEntrada.CodMotRestComplTab57 = tempCodMotRestConf;
                    }

                    // The original retained-ICMS rate is kept only when retained ICMS is being
                    // imported and the rate is positive. Otherwise the rate comes from the CFOP of
                    // the new line.
                    if (dtsItemImporta.AliqIcmsRetido > 0 && model.NtTransf.ChkImportarIcmsRetido)
                    {
                        itemEntrada.AliqIcmsRetido = dtsItemImporta.AliqIcmsRetido;
                    }
                    else
                    {
                        itemEntrada.AliqIcmsRetido =
                            (double?) fatCodfiscalOperacaoModulo.RetornaIcmsRetido(model.Empresa, model.Revenda,
                                codigoFiscalOperacao);
                    }

                    // Read for the client's UF and the new line's CFOP.
                    var cfopUf = new FatCfopUfModulo().ObterRegistroFatCfopUf(new FatCfopUfBaseModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Uf = uf,
                        CodfiscalOperacao = codigoFiscalOperacao
                    });

                    // Without a CFOP/UF record, all interstate sharing and poverty-fund fields are
                    // zeroed. When the record has no positive destination or poverty rate, these
                    // fields are left as they are on the new line.
                    if (cfopUf == null)
                    {
                        itemEntrada.AliqIcmsUfDestino = 0;

                        itemEntrada.AliqIcmsUfEnvolvi = 0;

                        itemEntrada.AliqIcmsCombPobre = 0;

                        itemEntrada.ValIcmsPartilUfRem = 0M;

                        itemEntrada.ValIcmsPartilUfDest = 0M;

                        itemEntrada.ValIcmsCombPobreza = 0M;

                        itemEntrada.ValBcicmsUfDest = 0M;

                        itemEntrada.ValBcFcp = 0M;
                    }
                    else if (cfopUf.AliqIcmsUfDestino > 0
                             || cfopUf.AliqIcmsCombPobre > 0)
                    {
                        // Rates are copied, while the sharing amounts and bases are prorated by
                        // quantity like the other values.
                        itemEntrada.AliqIcmsUfDestino = dtsItemImporta.AliqIcmsUfDestino;

                        itemEntrada.AliqIcmsUfEnvolvi = dtsItemImporta.AliqIcmsUfEnvolvi;

                        itemEntrada.AliqIcmsCombPobre = dtsItemImporta.AliqIcmsCombPobre;

                        itemEntrada.ValIcmsPartilUfRem = (dtsItemImporta.ValIcmsPartilUfRem.GetValueOrDefault() /
                                                          qtdProdutosNotaOriginal) * QuantidadeProdutos;

                        itemEntrada.ValIcmsPartilUfDest = (dtsItemImporta.ValIcmsPartilUfDest.GetValueOrDefault() /
                                                           qtdProdutosNotaOriginal) * QuantidadeProdutos;

                        itemEntrada.ValBcicmsUfDest =
                            (dtsItemImporta.ValBcicmsUfDest.GetValueOrDefault() / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                        itemEntrada.ValIcmsCombPobreza = (dtsItemImporta.ValIcmsCombPobreza.GetValueOrDefault() /
                                                          qtdProdutosNotaOriginal) * QuantidadeProdutos;

                        itemEntrada.ValBcFcp =
                            (dtsItemImporta.ValBcFcp.GetValueOrDefault() / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                        // These running totals feed the header's sharing fields after the loop.
                        // They grow only for lines whose CFOP/UF has a positive rate.
                        valIcmsPartilUfRem += itemEntrada.ValIcmsPartilUfRem.GetValueOrDefault();

                        valIcmsPartilUfDest += itemEntrada.ValIcmsPartilUfDest.GetValueOrDefault();

                        valBcicmsUfDest += itemEntrada.ValBcicmsUfDest.GetValueOrDefault();

                        valIcmsCombPobreza += itemEntrada.ValIcmsCombPobreza.GetValueOrDefault();

                        valBcFcp += itemEntrada.ValBcFcp.GetValueOrDefault();
                    }

                    itemEntrada.ValIpi =
                        (dtsItemImporta.ValIpi / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValBaseIpi =
                        (dtsItemImporta.ValBaseIpi / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValCustoReposicao = (dtsItemImporta.ValCustoReposicao /
                                                     qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValCustoReposicaoAprazo = (dtsItemImporta.ValCustoReposicaoAprazo /
                                                           qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValDeveria =
                        (dtsItemImporta.ValDeveria / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValCustoMoeda1 =
                        (dtsItemImporta.ValCustoMoeda1 / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValCustoMoeda2 =
                        (dtsItemImporta.ValCustoMoeda2 / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValCustoMoeda3 =
                        (dtsItemImporta.ValCustoMoeda3 / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValMoeda1 =
                        (dtsItemImporta.ValMoeda1 / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValMoeda2 =
                        (dtsItemImporta.ValMoeda2 / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValMoeda3 =
                        (dtsItemImporta.ValMoeda3 / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValEmbalagem =
                        (dtsItemImporta.ValEmbalagem / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValDescontoIrrf = (dtsItemImporta.ValDescontoIrrf /
                                                   qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    // Retained ICMS follows the same choice as on the header: prorated from the
                    // source when it is imported, otherwise zero, together with the FCP-ST rate.
                    if (model.NtTransf.ChkImportarIcmsRetido)
                    {
                        itemEntrada.ValBaseIcmRetido = (dtsItemImporta.ValBaseIcmRetido /
                                                        qtdProdutosNotaOriginal) * QuantidadeProdutos;

                        itemEntrada.ValIcmsRetido =
                            (dtsItemImporta.ValIcmsRetido / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                        itemEntrada.AliqFcpSt = dtsItemImporta.AliqFcpSt;

                        itemEntrada.ValFcpSt =
                            (dtsItemImporta.ValFcpSt / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                        itemEntrada.ValBcfcpSt =
                            (dtsItemImporta.ValBcfcpSt / qtdProdutosNotaOriginal) * QuantidadeProdutos;
                    }
                    else
                    {
                        itemEntrada.ValBaseIcmRetido = 0M;

                        itemEntrada.ValIcmsRetido = 0M;

                        itemEntrada.AliqFcpSt = 0;

                        itemEntrada.ValFcpSt = 0M;

                        itemEntrada.ValBcfcpSt = 0M;
                    }

                    // As on the header, FCP-ST to collect, SISCOMEX fee and net weight are zero on
                    // every line.
                    itemEntrada.ValFcpStArecolher = 0M;

                    itemEntrada.ValBcfcpStArecolher = 0M;

                    itemEntrada.ValTxsiscomex = 0M;

                    itemEntrada.ValPesoLiquido = 0M;

                    itemEntrada.BasePis =
                        (dtsItemImporta.BasePis / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    // Rates (PIS, COFINS, ICMS, ICMS difference, auxiliary ICMS) are copied
                    // unchanged; only bases and amounts are prorated.
                    itemEntrada.PctPis = dtsItemImporta.PctPis;

                    itemEntrada.BaseIcms =
                        (dtsItemImporta.BaseIcms / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.BaseCofins =
                        (dtsItemImporta.BaseCofins / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.PctCofins = dtsItemImporta.PctCofins;

                    itemEntrada.AliquotaIcms = dtsItemImporta.AliquotaIcms;

                    itemEntrada.AliquotaDiferencaIcms = dtsItemImporta.AliquotaDiferencaIcms;

                    itemEntrada.ValPis =
                        (dtsItemImporta.ValPis / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValCofins =
                        (dtsItemImporta.ValCofins / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.BaseIcmsAuxOutros = (dtsItemImporta.BaseIcmsAuxOutros /
                                                     qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValorIcmsAuxOutros =
                        (dtsItemImporta.ValorIcmsAuxOutros / qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.AliqIcmsAuxOutros = dtsItemImporta.AliqIcmsAuxOutros;

                    // The line keeps the calculated tax code, not the raw code from the stock
                    // record.
                    itemEntrada.CodtributacaoItem = codTributacaoCalculada;

                    itemEntrada.ValIcmsOperPropria = 0M;

                    itemEntrada.ValCustoMedioSemIcmsret = (dtsItemImporta.ValCustoMedioSemIcmsret /
                                                           qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.PctMargemLucroItem = dtsItemImporta.PctMargemLucroItem;

                    itemEntrada.ClienteArmazem = dtsItemImporta.ClienteArmazem;

                    itemEntrada.SomaIcmsretTotalnota = dtsItemImporta.SomaIcmsretTotalnota;

                    // This copies the source line's O.S. entry number, replacing the one set from
                    // the multiple-taxation selection above.
                    itemEntrada.NroLancamentoOs = dtsItemImporta.NroLancamentoOs;

                    // Last-purchase ICMS and retained-ICMS values are copied as they are, not
                    // prorated.
                    itemEntrada.BaseIcmsRetUltCompra = dtsItemImporta.BaseIcmsRetUltCompra;

                    itemEntrada.AliqIcmsRetUltCompra = dtsItemImporta.AliqIcmsRetUltCompra;

                    itemEntrada.ValIcmsRetUltCompra = dtsItemImporta.ValIcmsRetUltCompra;

                    itemEntrada.BaseIcmsUltCompra = dtsItemImporta.BaseIcmsUltCompra;

                    itemEntrada.AliqIcmsUltCompra = dtsItemImporta.AliqIcmsUltCompra;

                    itemEntrada.ValIcmsUltCompra = dtsItemImporta.ValIcmsUltCompra;

                    itemEntrada.ValBasePisSt = (dtsItemImporta.ValBasePisSt / qtdProdutosNotaOriginal) *
                                               QuantidadeProdutos;

                    itemEntrada.ValPisSubtributaria = (dtsItemImporta.ValPisSubtributaria /
                                                       qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValBaseCofinsSt = (dtsItemImporta.ValBaseCofinsSt / qtdProdutosNotaOriginal) *
                                                  QuantidadeProdutos;

                    itemEntrada.ValCofinsSubstTributaria = (dtsItemImporta.ValCofinsSubstTributaria /
                                                            qtdProdutosNotaOriginal) * QuantidadeProdutos;

                    itemEntrada.ValCsll = (dtsItemImporta.ValCsll / qtdProdutosNotaOriginal) *
                                          QuantidadeProdutos;

                    itemEntrada.ValBasePcc = (dtsItemImporta.ValBasePcc / qtdProdutosNotaOriginal) *
                                             QuantidadeProdutos;

                    // These sums grow with every created line and later replace the header totals.
                    // For example, two lines with CSLL 1.20 and 0.80 leave valCsll at 2.00.
                    valBasePisSt = valBasePisSt + itemEntrada.ValBasePisSt.GetValueOrDefault();

                    valPisSubtributaria =
                        valPisSubtributaria + itemEntrada.ValPisSubtributaria.GetValueOrDefault();

                    valBaseCofinsSt = valBaseCofinsSt + itemEntrada.ValBaseCofinsSt.GetValueOrDefault();

                    valCofinsSubstTributaria = valCofinsSubstTributaria +
                                               itemEntrada.ValCofinsSubstTributaria.GetValueOrDefault();

                    valBasePcc = valBasePcc + itemEntrada.ValBasePcc.GetValueOrDefault();

                    valCsll = valCsll + itemEntrada.ValCsll.GetValueOrDefault();

                    // The income-tax total on the header is built from each line's IRRF discount.
                    valImpostoRenda = valImpostoRenda +
                                      itemEntrada.ValDescontoIrrf.GetValueOrDefault();


                    // An order recorded on the source line overrides the one found by lookup.
                    if (!string.IsNullOrWhiteSpace(dtsItemImporta.Pedido))
                    {
                        itemEntrada.Pedido = dtsItemImporta.Pedido;

                        itemEntrada.RevendaPedido = dtsItemImporta.RevendaPedido;
                    }

                    // Stock records are keyed by the item code written on the line, in the
                    // importing company and branch.
                    var pecItemRevendaModulo = new PecItemRevendaModulo();

                    var itemRevenda = pecItemRevendaModulo.ObterRegistroPecItemRevenda(model.Empresa,
                        model.Revenda, itemEntrada.ItemEstoque.GetValueOrDefault());

                    // The dates are set on the loaded record first; the update call below sends
                    // exactly these two dates.
                    if (itemRevenda != null)
                    {
                        itemRevenda.DtaUltEntrada = DateTime.Now;
                        itemRevenda.DtaEstoqueAlterado = DateTime.Now;
                    }

                    // A branch with no stock record for the item gets one, dated as the first
                    // entry and placed at the configured default location. An existing record gets
                    // its last-entry and stock-change dates set to now.
                    if (itemRevenda == null)
                    {
                        itemRevenda = new PecItemRevendaModel(model.Empresa, model.Revenda,
                            itemEntrada.ItemEstoque.GetValueOrDefault())
                        {
                            DtaPrimEntrada = DateTime.Now
                        };

                        // A new record gets only the default locations that are configured; unset
                        // defaults leave the model's own values.
                        if (string.IsNullOrWhiteSpace(parametro.LocacaoZonaDefault) == false)
                        {
                            itemRevenda.LocacaoZona = parametro.LocacaoZonaDefault;
                        }

                        if (parametro.LocacaoRuaDefault != null)
                        {
                            itemRevenda.LocacaoRua = (int) parametro.LocacaoRuaDefault;
                        }

                        if (parametro.LocacaoEstanteDefault != null)
                        {
                            itemRevenda.LocacaoEstante = (int) parametro.LocacaoEstanteDefault;
                        }

                        if (string.IsNullOrWhiteSpace(parametro.LocacaoPrateleiraDefault) == false)
                        {
                            itemRevenda.LocacaoPrateleira = parametro.LocacaoPrateleiraDefault;
                        }

                        if (parametro.LocacaoNumeroDefault != null)
                        {
                            itemRevenda.LocacaoNumero = (int) parametro.LocacaoNumeroDefault;
                        }

                        pecItemRevendaModulo.CriaRegistroPecItemRevenda(itemRevenda);
                    }
                    else
                    {
                        pecItemRevendaModulo.AtualizaDtaEstoqueAlteradoEDtaUltimaEntrada(itemRevenda.Empresa,
                            itemRevenda.Revenda,
                            itemRevenda.ItemEstoque,
                            itemRevenda.DtaEstoqueAlterado,
                            itemRevenda.DtaUltEntrada);
                    }

                    // Runs for every created line, in the line's company and for its item code.
                    new PecItemEstoqueModulo().AtualizaECommerceData(itemEntrada.Empresa,
                        itemEntrada.ItemEstoque.GetValueOrDefault());

                    itemEntrada.PrcImportacaoCi = dtsItemImporta.PrcImportacaoCi;

                    itemEntrada.CodigoFci = dtsItemImporta.CodigoFci;

                    itemEntrada.QtdeCadaFci = dtsItemImporta.QtdeCadaFci;

                    // Only return entries persist each line and its return link here. Other
                    // entries keep the lines in ItensNotaFiscalEntrada for the final
                    // CriaAlteraNotaEntrada call.
                    if (manutencao.PvEhNotaDevolucao)
                    {
                        // Checks for a line with the entry line's keys under the source branch.
                        // When one is found, the return link is written before the entry line
                        // itself is inserted at the end of this block.
                        strSql =
                            @"select ITEM_ESTOQUE from FAT_MOVIMENTO_ITEM
                                      where EMPRESA = :Empresa
                                        and  REVENDA = :CodRevenda
                                        and  NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                        and  SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                        and  TIPO_TRANSACAO =  :TipoTransacao
                                        and  ITEM_ESTOQUE = :ItemEstoque
                                        and  CONTADOR = :Contador
                                        and  ORDEM = :Ordem";

                        // The return link is written only when a line with this item and order
                        // exists under the source branch's revenda with the entry's number,
                        // series, transaction and counter.
                        int vItemEstoqueDev =
                            DbContext.ObterScalar<int>(strSql,
                                new
                                {
                                    model.Empresa,
                                    model.NtTransf.CodRevenda,
                                    itemEntrada.NumeroNotaFiscal,
                                    itemEntrada.SerieNotaFiscal,
                                    itemEntrada.TipoTransacao,
                                    itemEntrada.ItemEstoque,
                                    itemEntrada.Contador,
                                    itemEntrada.Ordem
                                });

                        // A zero result skips the link, but the entry line is still inserted
                        // below.
                        if (vItemEstoqueDev > 0)
                        {
                            var mod = new FatMovimentoItemDevolucaoModulo();

                            var devol = new FatMovimentoItemDevolucaoModel();

                            // The link pairs the entry line's keys with the source invoice's
                            // number, series, counter, transaction and access key. Those source
                            // columns are what the open-balance queries match in later imports.
                            devol.Empresa = model.Empresa;

                            devol.Revenda = model.NtTransf.CodRevenda;

                            devol.NumeroNotaFiscal = itemEntrada.NumeroNotaFiscal;

                            devol.SerieNotaFiscal = itemEntrada.SerieNotaFiscal;

                            devol.TipoTransacao = itemEntrada.TipoTransacao;

                            devol.Contador = itemEntrada.Contador;

                            devol.Ordem = itemEntrada.Ordem;

                            devol.ItemEstoque = itemEntrada.ItemEstoque.GetValueOrDefault();

                            devol.NfReferencialNota = nfImportacao.NumeroNotaFiscal;

                            devol.NfReferencialSerie = nfImportacao.SerieNotaFiscal;

                            devol.NfReferencialContador = nfImportacao.Contador;

                            devol.NfReferencialTransacao = nfImportacao.TipoTransacao;

                            devol.NfeReferencialChaveAcesso = nfImportacao.NfeChaveAcesso;

                            // The return counter mirrors the order of the entry line.
                            devol.ContaNotaDevol = itemEntrada.Ordem;

                            mod.CriaRegistroFatMovimentoItemDevolucao(devol);
                        }

                        // Return lines are inserted as they are built, so the max(ordem) query in
                        // the next iteration sees them.
                        item.CriaRegistroFatMovimentoItem(itemEntrada);
                    }
                }
            }
            else
            {
                // When the user declined the confirmation, no entry is written, but the contact
                // update and the final header save below still run.
                naoImportou = true;
            }

            // The contact is marked as referring to a cancelled invoice only when that option was
            // chosen and the import went through. contatoCancelIncorreta is set only inside the
            // confirmed branch.
            var contCancelIndevida = 'N';

            if (model.ChkNFRefNotaCancel && contatoCancelIncorreta != null)
            {
                contCancelIndevida = 'S';
            }

            // Runs even when the import was declined. It updates the entry's contact, which on
            // that path is whatever the caller sent.
            strSql =
                @"update CAC_CONTATO 
                        set  REFERE_OUTRA_NF = :sLcNFRefNotaCancel
                        ,   CONTATO_CANCEL_INDEVIDA = :sPvContatoCancelIndevida
                        where empresa = :Empresa
                        and revenda = :Revenda
                        and CONTATO = :Contato";

            // REFERE_OUTRA_NF receives the 'S'/'N' flag, and CONTATO_CANCEL_INDEVIDA receives the
            // source contact or null.
            DbContext.Execute(strSql,
                new
                {
                    sLcNFRefNotaCancel = contCancelIndevida,
                    sPvContatoCancelIndevida = contatoCancelIncorreta,
                    model.Empresa,
                    model.Revenda,
                    manutencao.NotaFiscalEntrada.Contato
                });

            // The header's PIS/COFINS substitution, PCC, CSLL and income-tax totals are replaced
            // by the sums of the lines actually created. The values copied from the source invoice
            // earlier no longer hold after this point.
            manutencao.NotaFiscalEntrada.ValBasePisSubtributa = valBasePisSt;

            manutencao.NotaFiscalEntrada.ValPisSubstTributaria = valPisSubtributaria;

            manutencao.NotaFiscalEntrada.ValBaseCofinsSubtributa = valBaseCofinsSt;

            manutencao.NotaFiscalEntrada.ValCofinsSubstTributa = valCofinsSubstTributaria;

            manutencao.NotaFiscalEntrada.ValBasePcc = valBasePcc;

            manutencao.NotaFiscalEntrada.ValCsll = valCsll;

            manutencao.NotaFiscalEntrada.ValImpostoRenda = valImpostoRenda;

            // The interstate sharing totals overwrite the header only when some share to the
            // sender or some poverty-fund value was accumulated.
            if (valIcmsPartilUfRem > 0 || valIcmsCombPobreza > 0)
            {
                // The destination share and FCP bases are written only together with these values,
                // so on their own they never reach the header.
                manutencao.NotaFiscalEntrada.ValIcmsPartilUfRem = valIcmsPartilUfRem;

                manutencao.NotaFiscalEntrada.ValIcmsPartilUfDest = valIcmsPartilUfDest;

                manutencao.NotaFiscalEntrada.ValIcmsCombPobreza = valIcmsCombPobreza;

                manutencao.NotaFiscalEntrada.ValBcicmsUfDest = valBcicmsUfDest;

                manutencao.NotaFiscalEntrada.ValBcFcp = valBcFcp;
            }

            // Quantity, Simples Nacional credit and discount totals are recomputed only when lines
            // were built in this call.
            if (!naoImportou && manutencao.ItensNotaFiscalEntrada.IsAny())
            {
                // For example, lines of 3 and 2.5 units give TotQuantidades 5.5.
                manutencao.NotaFiscalEntrada.TotQuantidades =
                    manutencao.ItensNotaFiscalEntrada.Sum((FatMovimentoItemModel x) => (decimal) x.Quantidade);

                // The Simples Nacional credit is summed from the lines, counting missing values as
                // 0.
                manutencao.NotaFiscalEntrada.ValCreditoIcmsSimplesNac =
                    manutencao.ItensNotaFiscalEntrada.Sum((FatMovimentoItemModel x) =>
                        x.ValCreditoIcmsSimplesNac.GetValueOrDefault(0));
                manutencao.NotaFiscalEntrada.Valdesconto =
                    manutencao.ItensNotaFiscalEntrada.Sum((FatMovimentoItemModel x) =>
                        x.ValDesconto.GetValueOrDefault(0));
            }

            // The header is saved again with 'A', keyed by the numbers assigned at creation, after
            // totals from the lines have been applied.
            fatModuloMovimentoCapa.CriaAlteraNotaEntrada(new ManipulaNotaEntradaModel
                {
                    RegistroAtual = manutencao.NotaFiscalEntrada,
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    UsuarioAplicacao = model.Usuario,
                    ImprimeNota = model.ImprimeNota,
                    ModuloFabrica = model.ModuloFabrica,
                    SerieNota = "EP",
                    Modalidade = manutencao.NotaFiscalEntrada.Modalidade
                },
                new FatMovimentoCapaBaseModel()
                {
                    Empresa = manutencao.NotaFiscalEntrada.Empresa,
                    Revenda = manutencao.NotaFiscalEntrada.Revenda,
                    NumeroNotaFiscal = manutencao.NotaFiscalEntrada.NumeroNotaFiscal,
                    SerieNotaFiscal = manutencao.NotaFiscalEntrada.SerieNotaFiscal,
                    TipoTransacao = manutencao.NotaFiscalEntrada.TipoTransacao,
                    Contador = manutencao.NotaFiscalEntrada.Contador
                },
                'A');

            // The returned clone carries the entry header with the keys assigned at creation and,
            // for a confirmed import, the lines built in the loop.
            return manutencao;
        }
    }
}
