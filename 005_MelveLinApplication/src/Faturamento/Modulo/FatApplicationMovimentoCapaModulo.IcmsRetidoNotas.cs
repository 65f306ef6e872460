/*
 * Runs the withheld-ICMS step for an invoice and builds two selection lists over free-description
 * invoices. SomaIcmsRetidoExit reads the invoice items and the transaction type's question
 * settings. Inside one database transaction it then updates item flags, or stops with a yes/no
 * question that the caller answers by calling it again. SelRegistroNf and SelRegistroNfPeca build
 * SQL text and hand it to a configured SelRegistro, which runs it through execute. SelRegistroNf
 * offers a single invoice. SelRegistroNfPeca offers several item lines from the invoice numbers in
 * NfsSelecionadas, using FiltrarNumerosNotas to reduce that list to numeric entries.
 */
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Faturamento.Modulo
{
    public partial class FatApplicationMovimentoCapaModulo : BaseModulo
    {
        /// <summary>
        /// Decides whether withheld ICMS is added to the invoice total for every item of the
        /// invoice, and asks yes/no questions when the transaction type requires them. Each
        /// question is raised as a BeltaroException with code 208 that carries the dialog. The
        /// caller answers it by filling the matching field in request.Perguntas and calling the
        /// method again, which then runs from the start.
        /// </summary>
        public DTO.Models.Faturamento.SomaIcmsRetidoExitResult SomaIcmsRetidoExit(DTO.Models.Faturamento.SomaIcmsRetidoExitRequest request)
        {
            // The result starts with the request's values copied in, so any path that makes no
            // decision echoes the input back unchanged.
            var ret = new MelveLin.DTO.Models.Faturamento.SomaIcmsRetidoExitResult();

            // This item module shares this module's DbContext, so the updates below can join the
            // transaction opened further down.
            var modMovimentoItem = new MelveLin.Faturamento.Modulo.FatMovimentoItemModulo(DbContext);

            // These copies are the defaults. Only the branches that answer a question or apply an
            // update overwrite them.
            ret.CkbUsarEstesVlrsICMSRet = request.CkbUsarEstesVlrsICMSRet;
            ret.ConfirmouAPerguntaI0499 = request.ConfirmouAPerguntaI0499;
            ret.SomaIcmsRetido = request.SomaIcmsRetido;

            // The item list is read before the transaction starts and is used only for its Count.
            // A null invoice number or counter is passed as 0.
            List<DTO.Models.Faturamento.ItemEntradaSimplificadoModel> lisItens = modMovimentoItem.ItensEntradaSimplificado(request.Empresa, request.Revenda, request.NumeroNotaFiscal ?? 0, request.SerieNotaFiscal, request.TipoTransacao, request.Contador ?? 0);

            // All flags start false. If the transaction type is null or not found, no question is
            // asked and the SomaIcmsRetido branches update the items directly.
            bool fazerPerguntaI0499 = false;
            bool fazerPerguntaI0599 = false;
            bool fazerPerguntaI0600 = false;
            bool fazerPerguntaI0825 = false;
            bool fazerPerguntaParaUsarPADiferencaDaAliquotaDoICMS = false;

            if (request.TipoTransacao != null)
            {
                // A lookup that returns null leaves intnTipo null. All comparisons below then come
                // out false.
                var itemTipoTransacao = new MelveLin.Faturamento.Modulo.FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(request.TipoTransacao);
                int? intnTipo = (int?)itemTipoTransacao?.Tipo;
                int entradaSaidaNotasFiscais = 69; // 69 é a constante representando 'E'
                int barraNotaFiscalInterna = 68; // 68 é a constante representando 'D'
                int FazerPerguntaSomenteNFsEntrada = 83; // 83 é a constante representando 'S'
                // Both conditions must hold: Tipo equals 'E' and SubtipoTransacao equals 'D'. A
                // null SubtipoTransacao becomes 0 and never matches. When this flag is true it
                // only blocks the 'N' (unmark) branch. The 'S' branch ignores it.
                fazerPerguntaParaUsarPADiferencaDaAliquotaDoICMS = intnTipo == entradaSaidaNotasFiscais && ((int?)itemTipoTransacao?.SubtipoTransacao ?? 0) == barraNotaFiscalInterna;

                if (itemTipoTransacao != null)
                {
                    // Each question flag is true only when its configured value is exactly 'S' by
                    // character code. A null or any other value leaves the question off.
                    fazerPerguntaI0499 = ((int?)itemTipoTransacao.FazerPerguntaI0499) == FazerPerguntaSomenteNFsEntrada;
                    fazerPerguntaI0599 = ((int?)itemTipoTransacao.FazerPerguntaI0599) == FazerPerguntaSomenteNFsEntrada;
                    fazerPerguntaI0600 = ((int?)itemTipoTransacao.FazerPerguntaI0600) == FazerPerguntaSomenteNFsEntrada;
                    fazerPerguntaI0825 = ((int?)itemTipoTransacao.FazerPerguntaI0825) == FazerPerguntaSomenteNFsEntrada;
                }
            }
            // The transaction covers only the updates below. The reads above run outside it.
            var transaction = DbContext.IniciaTransacao();

            try
            {
                // The request's char fields are cast to int? and compared with these character
                // codes, so 'S' and 'N' must be uppercase to match.
                const int s = 83; //S - ASCII
                const int n = 78; //N - ASCII

                //'**********************************************************
                //'Se o check box estiver marcado atualiza os registros
                //'**********************************************************
                if ((int?)request.SomaIcmsRetido == s && lisItens.Count > 0)
                {
                    // Marking branch: it runs when SomaIcmsRetido is 'S' and the invoice has
                    // items. With I0599 configured, the user must confirm before the items are
                    // updated. Otherwise the items are updated straight away.
                    if (fazerPerguntaI0599)
                    {
                        // A null or empty answer counts as unanswered. request.Perguntas must be
                        // non-null here and in every later question block.
                        if (String.IsNullOrEmpty(request.Perguntas.PerguntaI0599))
                        {
                            string Msg1 = "Marcar para os itens da nota a opção <Soma ICMS Retido do Item no total da nota>? ";
                            // The dialog carries two deep copies of the current answers, one
                            // prefilled "S" and one "N". The client resends whichever copy matches
                            // the user's choice as the next request's Perguntas. Answers already
                            // given are kept, so on the re-run those questions are skipped.
                            var item = ConfiguracoesComunsDeDialogo.PerguntaSimNao(Msg1);
                            var PIResposta = new DTO.Models.Faturamento.PerguntaNotasEntrada();
                            PIResposta.RespostaSim = request.Perguntas.DeepCopy();
                            // seta o parametro PerguntaI0599 para 'S'
                            PIResposta.RespostaNao = request.Perguntas.DeepCopy();
                            // seta o parametro PerguntaI0599 para 'N'
                            PIResposta.RespostaSim.PerguntaI0599 = "S";
                            PIResposta.RespostaNao.PerguntaI0599 = "N";
                            item.InformacoesComplementares = PIResposta;
                            // The exception is thrown inside the try block. The catch rolls back
                            // anything updated earlier in this call, and each re-call redoes those
                            // updates from the start.
                            throw new MelveLin.ExceptionManager.BeltaroException("Operação necessita de confirmação", "", null, 208, "", item);
                        }

                        // Any answer other than "S" counts as No.
                        if (request.Perguntas.PerguntaI0599 == "S")
                        {

                            // Sets the 'S' flag on the invoice items inside the open transaction.
                            // The change is kept only if the method reaches the commit.
                            modMovimentoItem.AlteraSomaIcmsretTotalnota(request.Empresa,
                                                                   request.Revenda,
                                                                   request.NumeroNotaFiscal ?? 0,
                                                                   request.SerieNotaFiscal,
                                                                   request.TipoTransacao,
                                                                   request.Contador ?? 0,
                                                                   'S',
                                                                   transaction);
                            ret.SomaIcmsRetido = 'S';
                        }
                        else
                        {
                            // Declining leaves the items untouched and reports 'N', so the
                            // caller's checkbox goes back to unmarked.
                            ret.SomaIcmsRetido = 'N';
                        }

                    }
                    else
                    {
                        // With no I0599 question configured, the items are marked directly.
                        modMovimentoItem.AlteraSomaIcmsretTotalnota(request.Empresa,
                                                                   request.Revenda,
                                                                   request.NumeroNotaFiscal ?? 0,
                                                                   request.SerieNotaFiscal,
                                                                   request.TipoTransacao,
                                                                   request.Contador ?? 0,
                                                                   'S',
                                                                   transaction);
                        ret.SomaIcmsRetido = 'S';

                    }

                }
                else if ((int?)request.SomaIcmsRetido == n && lisItens.Count > 0 && !fazerPerguntaParaUsarPADiferencaDaAliquotaDoICMS)
                {
                    // Unmarking branch: it needs 'N', at least one item, and the 'E'/'D'
                    // transaction-type case to be false. If SomaIcmsRetido is neither 'S' nor 'N',
                    // or the invoice has no items, neither branch touches the items.
                    if (fazerPerguntaI0600)
                    {
                        if (String.IsNullOrEmpty(request.Perguntas.PerguntaI0600))
                        {
                            // Built the same way as the I0599 dialog, but it asks about clearing
                            // the option and records the answer in PerguntaI0600.
                            string Msg1 = "Desmarcar para os itens da nota a opção <Soma ICMS Retido do Item no total da nota>? ";
                            var item = ConfiguracoesComunsDeDialogo.PerguntaSimNao(Msg1);

                            var PIResposta = new DTO.Models.Faturamento.PerguntaNotasEntrada();
                            PIResposta.RespostaSim = request.Perguntas.DeepCopy();
                            // seta o parametro PerguntaI0600 para 'S'
                            PIResposta.RespostaNao = request.Perguntas.DeepCopy();
                            // seta o parametro PerguntaI0600 para 'N'
                            PIResposta.RespostaSim.PerguntaI0600 = "S";
                            PIResposta.RespostaNao.PerguntaI0600 = "N";
                            item.InformacoesComplementares = PIResposta;
                            throw new MelveLin.ExceptionManager.BeltaroException("Operação necessita de confirmação", "", null, 208, "", item);
                        }

                        // Confirming clears the flag on the items. ret.SomaIcmsRetido keeps the
                        // 'N' copied from the request.
                        if (request.Perguntas.PerguntaI0600 == "S")
                        {
                            modMovimentoItem.AlteraSomaIcmsretTotalnota(request.Empresa,
                                                                   request.Revenda,
                                                                   request.NumeroNotaFiscal ?? 0,
                                                                   request.SerieNotaFiscal,
                                                                   request.TipoTransacao,
                                                                   request.Contador ?? 0,
                                                                   'N',
                                                                   transaction);

                        }
                        else
                        {
                            // Declining reverts the reported value to 'S', so the caller shows the
                            // option as still marked and the items stay as they were.
                            ret.SomaIcmsRetido = 'S';
                        }

                    }
                    else
                    {

                        // With no I0600 question configured, the items are unmarked directly.
                        modMovimentoItem.AlteraSomaIcmsretTotalnota(request.Empresa,
                                                                   request.Revenda,
                                                                   request.NumeroNotaFiscal ?? 0,
                                                                   request.SerieNotaFiscal,
                                                                   request.TipoTransacao,
                                                                   request.Contador ?? 0,
                                                                   'N',
                                                                   transaction);
                    }
                }

                // Runs after the mark/unmark step and, unlike it, does not check the item count.
                // It asks only when SomaIcmsRetido is 'S' and CkbUsarEstesVlrsICMSRet is 'N'. A
                // null checkbox becomes 0, matches neither code, and asks nothing.
                if ((int?)request.SomaIcmsRetido == s && (((int?)request.CkbUsarEstesVlrsICMSRet ?? 0) == n) && fazerPerguntaI0499)
                {
                    if (String.IsNullOrEmpty(request.Perguntas.PerguntaI0499))
                    {
                        // On a re-call that answers this question, the I0599 branch above is
                        // skipped because PerguntaI0599 is already filled in the same Perguntas
                        // copy. Its update is then redone before reaching this point.
                        string Msg1 = "Marcar automaticamente a opção <Usar estes valores p/ Rateio entre as peças com Subst.Tribut.>?";
                        var item = ConfiguracoesComunsDeDialogo.PerguntaSimNao(Msg1);

                        var PIResposta = new DTO.Models.Faturamento.PerguntaNotasEntrada();
                        PIResposta.RespostaSim = request.Perguntas.DeepCopy();
                        // seta o parametro PerguntaI0499 para 'S'
                        PIResposta.RespostaNao = request.Perguntas.DeepCopy();
                        // seta o parametro PerguntaI0499 para 'N'
                        PIResposta.RespostaSim.PerguntaI0499 = "S";
                        PIResposta.RespostaNao.PerguntaI0499 = "N";
                        item.InformacoesComplementares = PIResposta;
                        throw new MelveLin.ExceptionManager.BeltaroException("Operação necessita de confirmação", "", null, 208, "", item);
                    }

                    // This answer changes only the returned values, not the database. "S" marks
                    // the checkbox and records the confirmation. Any other answer records false
                    // and leaves the checkbox as it came in.
                    if (request.Perguntas.PerguntaI0499 == "S")
                    {
                        ret.CkbUsarEstesVlrsICMSRet = 'S';
                        ret.ConfirmouAPerguntaI0499 = true;
                    }
                    else
                    {
                        ret.ConfirmouAPerguntaI0499 = false;
                    }
                }

                // This question comes last, so it is reached only after any earlier questions have
                // been answered in Perguntas. It needs 'S', at least one item, and I0825
                // configured.
                if ((int?)request.SomaIcmsRetido == s && lisItens.Count > 0 && fazerPerguntaI0825)
                {
                    if (String.IsNullOrEmpty(request.Perguntas.PerguntaI0825))
                    {
                        string Msg1 = "Para digitar a nota acesse o {0} no menu 'Faturamento > Notas Fiscais > Notas Fiscais Descrição Livre', digite a nota e posteriormente acesse o aplicativo para vincular a ordem de serviço à nota no menu 'Valorização de O.S'.";
                        // The message is passed to the dialog exactly as written, placeholder
                        // included.
                        var item = ConfiguracoesComunsDeDialogo.PerguntaSimNao(Msg1);
                        var PIResposta = new DTO.Models.Faturamento.PerguntaNotasEntrada();
                        PIResposta.RespostaSim = request.Perguntas.DeepCopy();
                        PIResposta.RespostaNao = request.Perguntas.DeepCopy();
                        // Same answer round trip as the earlier questions, stored in
                        // PerguntaI0825.
                        PIResposta.RespostaSim.PerguntaI0825 = "S";
                        PIResposta.RespostaNao.PerguntaI0825 = "N";
                        item.InformacoesComplementares = PIResposta;
                        throw new MelveLin.ExceptionManager.BeltaroException("Operação necessita de confirmação", "", null, 208, "", item);
                    }

                    // Only "S" leads to an update. A "N" answer lets the method commit without
                    // changing this flag.
                    if (request.Perguntas.PerguntaI0825 == "S")
                    {
                        // Sets the 'S' flag through AlteraTemIcmsretArecolher, a different item
                        // update from the SomaIcmsRetido one, in the same transaction.
                        modMovimentoItem.AlteraTemIcmsretArecolher(request.Empresa,
                                                                   request.Revenda,
                                                                   request.NumeroNotaFiscal ?? 0,
                                                                   request.SerieNotaFiscal,
                                                                   request.TipoTransacao,
                                                                   request.Contador ?? 0,
                                                                   'S',
                                                                   transaction);
                    }
                }


                // The commit is reached only when no question was thrown. Every update made in
                // this call is therefore committed together.
                DbContext.CommitTransaction(transaction);

            }
            catch (Exception)
            {
                // Question exceptions and real failures both pass through here. The updates are
                // rolled back and `throw;` rethrows the same exception with its stack trace
                // intact.
                DbContext.RollbackTransaction(transaction);
                throw;
            }

            // For a 208 question the caller never receives ret. It gets the exception with the
            // dialog instead.
            return ret;
        }

        /// <summary>
        /// Lists, for one client, the free-description simple-invoice documents (NF_SIMPLES_FATURA
        /// = 'S') whose total quantity is still greater than the quantity entered on
        /// future-delivery invoices for the same client and contact. The user can pick one of them.
        /// </summary>
        public Utils.CNPComponentes.SelRegistro SelRegistroNf(DTO.Models.Faturamento.SelRegistroNfRequest request)
        {
            // The values Empresa, Revenda and Cliente are written into the SQL text by string
            // interpolation. The HAVING clause compares each invoice's summed quantity with a
            // subquery that is tied to the outer row only through FMC.CONTATO and the client. That
            // subquery sums every item of every matching future-delivery invoice for that contact.
            // Example: a total of 15 against 12 already entered is listed; against 15 it drops
            // out. With no matching items, coalesce turns the sum into 0, so any invoice with a
            // positive total is listed. Lines of 0.009 or less are ignored.
            string cmd = $" select FMDL.NUMERO_NOTA_FISCAL, \n" +

                        $"                        FMDL.SERIE_NOTA_FISCAL,  \n" + //2

                        $"                        FMDL.TIPO_TRANSACAO,     \n" +

                        $"                        FMC.DTA_ENTRADA_SAIDA,   \n" +

                        $"                        FC.NOME,                 \n" +

                        $"                        FMC.CLIENTE,             \n" +




                        $"                        FMC.CONTATO              \n" +

                        $"                  FROM FAT_MOVIMENTO_DESC_LIVRE FMDL, \n" +

                        $"                      FAT_MOVIMENTO_CAPA FMC, \n" +

                        $"                      PEC_ITEM_ESTOQUE   PIE, \n" +

                        $"                      FAT_CLIENTE FC \n" +

                        $"                  where FMDL.EMPRESA = FMC.EMPRESA  \n" +

                        $"                  AND FMDL.REVENDA = FMC.REVENDA  \n" +

                        $"                  AND FMDL.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO  \n" +

                        $"                  AND FMDL.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL  \n" +

                        $"                  AND FMDL.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL  \n" +

                        $"                  AND FMDL.CONTADOR = FMC.CONTADOR  \n" +

                        $"                  AND FMC.NF_SIMPLES_FATURA = 'S' \n" +

                        $"                  AND FC.CLIENTE = FMC.CLIENTE  \n" +

                        $"                  AND PIE.EMPRESA = FMDL.EMPRESA \n" +

                        $"                  AND PIE.ITEM_ESTOQUE_PUB = FMDL.CODIGO_ITEM \n" +

                        $"                  AND FMDL.EMPRESA = {request.Empresa}\n" +

                        $"                  AND FMDL.REVENDA = {request.Revenda}\n" +

                        $"                  AND FMC.CLIENTE = {request.Cliente}\n" +

                        $"                  AND FMC.STATUS <> 'C'\n" +

                        $"                  AND FMDL.QUANTIDADE > 0.009 \n" +

                        $"                  GROUP BY FMDL.NUMERO_NOTA_FISCAL, \n" +

                        $"                        FMDL.SERIE_NOTA_FISCAL,   \n" +   //-- 2

                        $"                        FMDL.TIPO_TRANSACAO,        \n" + //--3

                        $"                        FMC.DTA_ENTRADA_SAIDA,      \n" + //--4

                        $"                        FC.NOME,                    \n" + //--5

                        $"                        FMC.CLIENTE,                \n" + //--6

                        $"                        FMC.CONTATO                 \n" +

                        $"                  HAVING SUM(FMDL.QUANTIDADE) > coalesce((SELECT SUM(coalesce(FMI2.QUANTIDADE, 0)) QUANTIDADE \n" +

                        $"                                                 FROM   FAT_MOVIMENTO_ITEM FMI2, \n" +

                        $"                                                        FAT_MOVIMENTO_CAPA FMC2 \n" +

                        $"                                                 WHERE FMI2.EMPRESA = {request.Empresa}\n" +
                        $"                                                   AND FMI2.REVENDA = {request.Revenda}\n" +

                        $"                                                   AND FMC2.EMPRESA = FMI2.EMPRESA \n" +

                        $"                                                   AND FMC2.REVENDA = FMI2.REVENDA \n" +

                        $"                                                   AND FMC2.NUMERO_NOTA_FISCAL = FMI2.NUMERO_NOTA_FISCAL \n" +

                        $"                                                   AND FMC2.SERIE_NOTA_FISCAL  = FMI2.SERIE_NOTA_FISCAL \n" +

                        $"                                                   AND FMC2.TIPO_TRANSACAO      = FMI2.TIPO_TRANSACAO \n" +

                        $"                                                   AND FMC2.CONTADOR           = FMI2.CONTADOR \n" +

                        $"                                                   AND FMC2.ENCOMENDA_ENTREGA_FUTURA = 'S'\n" +

                        $"                                                   AND FMC2.CONTATO_NFSIMPLES_FATURA = FMC.CONTATO \n" +

                        $"                                                   AND FMC2.CLIENTE = {request.Cliente}\n" +

                        $"                                                   AND FMC2.STATUS <> 'C'), 0) ";


            // The seven column captions match the seven selected columns in order. The key field
            // "Nota" is the first column, the invoice number.
            var selReg = new Utils.CNPComponentes.SelRegistro();
            selReg.fChaveTipoString = false;
            selReg.fCaption = "Seleção de uma N.F.";
            selReg.fCampoChave = "Nota";
            selReg.fCampoDescricao = "";
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ",";
            selReg.fCommandText = cmd;
            selReg.Colunas = new string[] { "Nota", "Série", "Trans", "Data", "Nome do Cliente", "Cliente", "Contato" };
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = false;
            // The request is viewed as BuscaSelRegistro to pass along the rows already chosen, so
            // that cast must succeed for every request type sent here.
            selReg.fSelecionados = ((Utils.CNPComponentes.BuscaSelRegistro)request).Selecionados;
            var selModel = selReg;
            // execute runs fCommandText. The same configured object, now holding the query
            // results, is returned.
            selModel.execute();

            return selModel;
        }
        /// <summary>
        /// Lists the item lines of the selected invoices that still have quantity left to enter,
        /// and allows several to be picked. Stock items are first collected per invoice and each
        /// one is checked for remaining quantity. The final query then shows each line's invoice
        /// quantity and remaining quantity.
        /// </summary>
        public Utils.CNPComponentes.SelRegistro SelRegistroNfPeca(DTO.Models.Faturamento.SelRegistroNfPecaRequest request)
        {
            // x collects the ids of stock items that still have quantity remaining, as a
            // comma-separated list for the final IN clauses.
            string x = "";
            string CmdSql = "";
            // The list x of stock items is built only when invoices were selected. Otherwise the
            // final query gets an IN list that matches nothing.
            if (!string.IsNullOrEmpty(request.NfsSelecionadas))
            {
                // First pass: every stock item on the selected simple invoices of this client.
                // NfsSelecionadas is bound as a single parameter value.
                CmdSql = "select PIE.ITEM_ESTOQUE                                \n" +
                         "                from FAT_MOVIMENTO_DESC_LIVRE FMDL,                     \n" +
                         "                     FAT_MOVIMENTO_CAPA FMC,                           \n" +
                         "                     PEC_ITEM_ESTOQUE PIE                              \n" +
                         "               where FMDL.EMPRESA = FMC.EMPRESA                        \n" +
                         "                 AND FMDL.REVENDA = FMC.REVENDA                        \n" +
                         "                 AND FMDL.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO          \n" +
                         "                 AND FMDL.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL   \n" +
                         "                 AND FMDL.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL     \n" +
                         "                 AND FMDL.CONTADOR = FMC.CONTADOR                       \n" +
                         "                 AND FMDL.EMPRESA     = :Empresa\n" +
                         "                 AND FMDL.REVENDA     = :Revenda\n" +
                         "                 AND FMC.NF_SIMPLES_FATURA = 'S'                      \n" +
                         "                 AND FMC.CLIENTE = :Cliente\n" +
                         "                 AND FMC.NUMERO_NOTA_FISCAL IN (:NfsSelecionadas)\n" +
                         "                 AND FMDL.EMPRESA = PIE.EMPRESA                         \n" +
                         "                 AND FMDL.CODIGO_ITEM = PIE.ITEM_ESTOQUE_PUB";

                // An item appearing on several lines or invoices is returned, and checked, once
                // per row.
                foreach (var item in DbContext.ObterListaScalar<int?>(CmdSql, new { Empresa = request.Empresa, Revenda = request.Revenda, Cliente= request.Cliente, NfsSelecionadas = request.NfsSelecionadas }))
                {
                    // Null, zero and negative ids are skipped.
                    if (item.GetValueOrDefault(0) > 0)
                    {
                        // Checks one item: it yields an id only when some line of that item has
                        // more quantity than the future-delivery items already entered for it by
                        // this client and contact. Example: a line of 10 with 4 entered yields the
                        // id; with 10 entered the line fails the condition.
                        CmdSql = "select PIE.ITEM_ESTOQUE\n" +
                                    "                          FROM FAT_MOVIMENTO_DESC_LIVRE FMDL, \n" +
                                    "                              FAT_MOVIMENTO_CAPA FMC, \n" +
                                    "                              PEC_ITEM_ESTOQUE PIE, \n" +
                                    "                              PEC_ITEM_REVENDA PIR \n" +
                                    "                          where FMDL.EMPRESA = FMC.EMPRESA \n" +
                                    "                          AND FMDL.REVENDA = FMC.REVENDA \n" +
                                    "                          AND FMDL.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO \n" +
                                    "                          AND FMDL.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL \n" +
                                    "                          AND FMDL.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL \n" +
                                    "                          AND FMDL.CONTADOR = FMC.CONTADOR \n" +
                                    "                          AND FMC.NF_SIMPLES_FATURA = 'S'\n" +
                                    "                          AND FMDL.EMPRESA = :Empresa\n" +
                                    "                          AND FMDL.REVENDA = :Revenda\n" +
                                    "                          AND FMDL.NUMERO_NOTA_FISCAL IN (:NfsSelecionadas) \n" +
                                    "                          AND PIE.ITEM_ESTOQUE = :peca\n" +
                                    "                          AND coalesce(FMDL.QUANTIDADE, 0) > coalesce((SELECT SUM(coalesce(FMI2.QUANTIDADE, 0)) \n" +
                                    "                                                         FROM   FAT_MOVIMENTO_ITEM FMI2, \n" +
                                    "                                                                FAT_MOVIMENTO_CAPA FMC2 \n" +
                                    "                                                         WHERE FMI2.EMPRESA = :Empresa\n" +
                                    "                                                           AND FMI2.REVENDA = :Revenda\n" +
                                    "                                                           AND FMC2.EMPRESA = FMI2.EMPRESA \n" +
                                    "                                                           AND FMC2.REVENDA = FMI2.REVENDA \n" +
                                    "                                                           AND FMC2.NUMERO_NOTA_FISCAL = FMI2.NUMERO_NOTA_FISCAL \n" +
                                    "                                                           AND FMC2.SERIE_NOTA_FISCAL  = FMI2.SERIE_NOTA_FISCAL \n" +
                                    "                                                           AND FMC2.TIPO_TRANSACAO     = FMI2.TIPO_TRANSACAO \n" +
                                    "                                                           AND FMC2.CONTADOR           = FMI2.CONTADOR \n" +
                                    "                                                          AND FMI2.ITEM_ESTOQUE = :peca\n" +
                                    "                                                           AND FMC2.ENCOMENDA_ENTREGA_FUTURA = 'S'\n" +
                                    "                                                           AND FMC2.CONTATO_NFSIMPLES_FATURA =  FMC.CONTATO \n" +
                                    "                                                           AND FMC2.CLIENTE = :Cliente\n" +
                                    "                                                           AND FMC2.STATUS <> 'C'), 0)    \n" +
                                    "                          AND PIE.ITEM_ESTOQUE_PUB = FMDL.CODIGO_ITEM \n" +
                                    "                          AND PIE.EMPRESA = FMDL.EMPRESA \n" +
                                    "                          AND PIR.EMPRESA = PIE.EMPRESA \n" +
                                    "                          AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE \n" +
                                    "                          AND PIR.REVENDA = :Revenda\n" +
                                    "                          AND FMC.STATUS <> 'C'\n" +
                                    "                          AND FMDL.QUANTIDADE > 0.009 \n" +
                                    "                          group by FMDL.ORDEM, \n" +
                                    "                                PIE.ITEM_ESTOQUE, \n" +
                                    "                                FMDL.CODIGO_ITEM, \n" +
                                    "                                FMDL.QUANTIDADE, \n" +
                                    "                                PIE.DES_ITEM_ESTOQUE, FMC.CONTATO, \n" +
                                    "                                coalesce(PIR.QTD_ENTREGA_FUTURA, 0), \n" +
                                    "                              coalesce(FMDL.QUANTIDADE, 0) ";

                        // A result without a value leaves the item out of x.
                        var peca = DbContext.ExecuteScalar<int?>(CmdSql, new { Empresa = request.Empresa, Revenda = request.Revenda, Cliente = request.Cliente, NfsSelecionadas = request.NfsSelecionadas, peca = item });


                        if (peca.HasValue)
                        {
                            // Builds the list by joining with commas. Example: ids 101, then 205
                            // give "101,205". A repeated id is added again, which an IN list
                            // tolerates.
                            if (string.IsNullOrEmpty(x))
                            {
                                x = peca.ToString();
                            }
                            else
                            {
                                x += $",{peca}";
                            }
                        }
                    }
                }
            }
            // Only numeric entries of NfsSelecionadas reach the final SQL text. See
            // FiltrarNumerosNotas.
            string nfsSelecionadas = FiltrarNumerosNotas(request.NfsSelecionadas);
            // "NULL" keeps the IN clause syntactically valid, because an empty IN () is rejected
            // by SQL.
            if (string.IsNullOrEmpty(nfsSelecionadas))
                nfsSelecionadas = "NULL";
            if (string.IsNullOrEmpty(x))
                x = "NULL";
            // For each invoice line of the remaining items, QTD_ENTREGA_FUTURA is the line's own
            // quantity. QUANTIDADE is the grouped line quantity minus everything entered for those
            // items on this client's future-delivery invoices for the same contact. Example: a
            // line of 10 with 4 entered shows 10 and 6. The subquery filters both on the current
            // item and on IN (x).
            CmdSql = $" select FMDL.ORDEM, PIE.ITEM_ESTOQUE, \n" +

                      $"                          FMDL.CODIGO_ITEM, \n" +

                      $"                          PIE.DES_ITEM_ESTOQUE, FMC.CONTATO, \n" +

                      $"                          coalesce(FMDL.QUANTIDADE, 0) QTD_ENTREGA_FUTURA, \n" +

                      $"                          SUM(coalesce(FMDL.QUANTIDADE, 0)) - \n" +

                      $"                                coalesce((SELECT SUM(coalesce(FMI2.QUANTIDADE, 0)) \n" +

                      $"                                          FROM FAT_MOVIMENTO_ITEM FMI2, \n" +

                      $"                                              FAT_MOVIMENTO_CAPA FMC2 \n" +

                      $"                                          WHERE FMI2.EMPRESA = {request.Empresa}\n" +
                      $"                                           AND FMI2.REVENDA = {request.Revenda}\n" +



                      $"                                           AND FMI2.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE \n" +

                      $"                                           AND FMC2.EMPRESA = FMI2.EMPRESA \n" +

                      $"                                           AND FMC2.REVENDA = FMI2.REVENDA \n" +

                      $"                                           AND FMC2.NUMERO_NOTA_FISCAL = FMI2.NUMERO_NOTA_FISCAL \n" +

                      $"                                           AND FMC2.SERIE_NOTA_FISCAL  = FMI2.SERIE_NOTA_FISCAL \n" +

                      $"                                           AND FMC2.TIPO_TRANSACAO      = FMI2.TIPO_TRANSACAO \n" +

                      $"                                           AND FMC2.CONTADOR           = FMI2.CONTADOR \n" +

                      $"                                           AND FMI2.ITEM_ESTOQUE IN ({x}) \n" +

                      $"                                           AND FMC2.ENCOMENDA_ENTREGA_FUTURA = 'S'\n" +

                      $"                                           AND FMC2.CONTATO_NFSIMPLES_FATURA =  FMC.CONTATO \n" +
                      $"                                           AND FMC2.CLIENTE = {request.Cliente}\n" +

                          $"                                           AND FMC2.STATUS <> 'C'),0)  QUANTIDADE  \n" +

                      $"                    FROM FAT_MOVIMENTO_DESC_LIVRE FMDL, \n" +

                      $"                        FAT_MOVIMENTO_CAPA FMC, \n" +

                      $"                        PEC_ITEM_ESTOQUE PIE, \n" +

                      $"                        PEC_ITEM_REVENDA PIR\n" +

                      $"                    where FMDL.EMPRESA = FMC.EMPRESA \n" +

                      $"                    AND FMDL.REVENDA = FMC.REVENDA \n" +

                      $"                    AND FMDL.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO \n" +

                      $"                    AND FMDL.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL \n" +

                      $"                   AND FMDL.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL \n" +

                      $"                    AND FMDL.CONTADOR = FMC.CONTADOR \n" +

                      $"                    AND FMC.NF_SIMPLES_FATURA = 'S'\n" +
                      $"                    AND FMDL.EMPRESA = {request.Empresa}\n" +
                      $"                    AND FMDL.REVENDA = {request.Revenda}\n" +
                      $"                    AND FMDL.NUMERO_NOTA_FISCAL IN ({nfsSelecionadas}) \n" +

                      $"                    AND PIE.ITEM_ESTOQUE IN ({x}) \n" +

                      $"                    AND PIE.ITEM_ESTOQUE_PUB = FMDL.CODIGO_ITEM \n" +

                      $"                    AND PIE.EMPRESA = FMDL.EMPRESA \n" +

                      $"                    AND PIR.EMPRESA = PIE.EMPRESA \n" +

                      $"                    AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE \n" +

                      $"                    AND PIR.REVENDA = {request.Revenda}\n" +

                      $"                    AND FMC.STATUS <> 'C'\n" +

                      $"                    AND FMDL.QUANTIDADE > 0.009 \n" +

                      $"                    group by FMDL.ORDEM, \n" +

                      $"                          PIE.ITEM_ESTOQUE, \n" +

                      $"                          FMDL.CODIGO_ITEM, \n" +

                      $"                          FMDL.QUANTIDADE, \n" +

                      $"                          PIE.DES_ITEM_ESTOQUE, FMC.CONTATO, \n" +

                      $"                          coalesce(PIR.QTD_ENTREGA_FUTURA, 0), \n" +

                      $"                          coalesce(FMDL.QUANTIDADE, 0) ";


            var selReg = new Utils.CNPComponentes.SelRegistro();
            selReg.fCaption = "Selecione os itens desta para dar a entrada!";
            selReg.fChaveTipoString = false;
            selReg.fCampoChave = "Ordem";
            selReg.fCampoDescricao = "";
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ",";
            selReg.fCommandText = CmdSql;
            // The captions follow the seven selected columns in order. "Qtde NF" is the line
            // quantity and "Qtde Restante" the computed remainder.
            selReg.Colunas = new string[] { "Ordem", "Codigo", "Peca", "Descrição", "Contato", "Qtde NF", "Qtde Restante" };
            selReg.fIndice = 0;
            // Several lines can be picked at once. The key field "Ordem" is FMDL.ORDEM, the first
            // column.
            selReg.fMultiplaEscolha = true;
            selReg.fSelecionados = ((Utils.CNPComponentes.BuscaSelRegistro)request).Selecionados;
            var selModel = selReg;
            // Runs the final query and returns the configured object with its results.
            selModel.execute();

            return selModel;
        }

        /// <summary>
        /// Trims each comma-separated part and keeps only those that parse as a long, written back
        /// in invariant digits. Example: " 12, abc,0034" gives "12,34". A null or empty input is
        /// returned unchanged. When no part parses, the result is an empty string, which the caller
        /// replaces with "NULL".
        /// </summary>
        private static string FiltrarNumerosNotas(string lista)
        {
            if (string.IsNullOrEmpty(lista))
                return lista;

            var numeros = new List<string>();
            foreach (var parte in lista.Split(','))
            {
                // long.TryParse also accepts a leading sign, so "-5" is kept as -5. Parts that
                // fail to parse are dropped without any error.
                if (long.TryParse(parte.Trim(), out long numero))
                    numeros.Add(numero.ToString());
            }
            // Joins the kept numbers back with commas and no spaces, ready to be placed inside an
            // IN list.
            return string.Join(",", numeros);
        }
    }
}
