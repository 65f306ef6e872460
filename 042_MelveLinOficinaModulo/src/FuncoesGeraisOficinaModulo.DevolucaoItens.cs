/*
 * Reverses parts already posted on a service order and hands out sequence numbers. DevolucaoItens
 * walks the selected part rows and undoes each row's stock movement through MovimentaItemModulo.
 * For rows in situation "R" it books a negative counter-line and a return slip in PEC_ROMANEIO.
 * For other rows it deletes and archives the request rows instead. Both paths run on the caller's
 * transaction. AtualizaServicosRejeitados clears a service from the budget table through
 * ValidaSeJaExisteRegistroOrcamento and then copies it in again, while
 * BuscaProximoNumeroEmGerNumerador and BuscaProximoItemOs return a counter's current value after
 * incrementing and rereading it.
 */
using Dapper;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Devolve os itens estornando as suas movimentações.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="usuario"></param>
        /// <param name="contato"></param>
        /// <param name="nroOs"></param>
        /// <param name="nroLancamento"></param>
        /// <param name="quantidadePar"></param>
        /// <param name="pCds"></param>
        /// <param name="gravouRomaneio"></param>
        /// <param name="itemEstoquePub"></param>
        /// <param name="tipo"></param>
        /// <param name="quantidade"></param>
        /// <param name="pecParametrosDmsModulo"></param>
        /// <param name="ordemServicoModulo"></param>
        /// <param name="configuraRomaneioModulo"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public bool DevolucaoItens(int empresa, int revenda, int usuario, long contato, int nroOs, int nroLancamento, double quantidadePar,
            IList<IDictionary<string, object>> pCds, out bool gravouRomaneio, out string itemEstoquePub, out string tipo, out double quantidade,
            IPecParametrosDMSModulo pecParametrosDmsModulo, IOrdemServicoModulo ordemServicoModulo, IConfiguraRomaneioModulo configuraRomaneioModulo, IDbTransaction transaction = null)
        {
            // Variaveis results

            itemEstoquePub = String.Empty;
            // The out values are set before any work, so a call with a null pCds returns them as
            // empty strings, false and zero.
            tipo = String.Empty;
            gravouRomaneio = false;
            quantidade = 0;

            // Variaveis Locais
            var lcOrdemImpressao = 1;
            // One SQL text buffer reused for each statement in the loop, so each branch assigns it
            // before executing.
            string ar;
            Decimal qtdOrcada, qtdAlocada;
            IDictionary<string, object> dc;

            // Print order for the return slip: the number of distinct romaneios the contact
            // already has plus one. A contact with 2 earlier slips gets 3. It is computed once, so
            // every returned row of this call gets the same ORDEM_IMPRESSAO.
            int solicitante = DbContext.ExecuteScalar<int>(@"Select count(distinct ROMANEIO) + 1 from PEC_ROMANEIO
                 where EMPRESA = :empresa
                   and REVENDA = :revenda
                   and CONTATO = :contato ",
              new { empresa, revenda, contato }, transaction);

            // Never reassigned, so the method returns true whenever it finishes. Failures reach
            // the caller only as exceptions thrown by the calls below.
            var funcaoOk = true;

            // Fetched once before the loop, so all rows returned in this call are written under
            // the same ROMANEIO number.
            int numeroRomaneioMax = funcoesGerais.BuscaProximoNumeroTran(empresa, revenda, "PEC_ROMANEIO", "ROMANEIO", 1, "",
              0, transaction);


            // The user's default printer is read once. For each item, CalculaImpressora later
            // derives the printer actually stored on the slip from this value.
            var impressoraPadrao = new GerUsuarioRevendaModulo().AchaImpressoraPadraoUsuario(empresa, revenda, usuario, "IMPRESSORA");
            // A null list changes nothing and returns true. An empty list also returns true,
            // because the loop does not run.
            if (pCds == null)
            { return funcaoOk; }

            foreach (var CdsItem in pCds)
            {
                // Row selection: nroLancamento 0 reverses every row, and a positive value reverses
                // only the row whose NRO_LANCAMENTO matches it. For example, 5 against rows 3 and
                // 5 touches only row 5. A negative value selects none.
                bool bEstorna = false;
                if (nroLancamento == 0)
                {
                    bEstorna = true;
                }

                int NroSolicitacao = Convert.ToInt32(CdsItem["NRO_LANCAMENTO"]);
                if (nroLancamento > 0 && nroLancamento == NroSolicitacao)
                {
                    bEstorna = true;
                }

                // When the caller passes quantity zero, each row uses its own QUANTIDADE;
                // otherwise the caller's value is applied to every row. The out parameter is
                // overwritten for every row, selected or not, so after the loop it holds the last
                // row's value.
                if (quantidadePar.IsEqual(0) && CdsItem["QUANTIDADE"] != null)
                {
                    quantidade = Convert.ToDouble(CdsItem["QUANTIDADE"]);
                }
                else
                {
                    quantidade = quantidadePar;
                }

                // NroSolicitacao above holds the row's NRO_LANCAMENTO, while nroSolicitacao here
                // holds NRO_SOLICITACAO. The two names differ only in letter case.
                int nroSolicitacao = Convert.ToInt32(CdsItem["NRO_SOLICITACAO"]);
                string situacao = (string)CdsItem["SITUACAO"];
                int itemEstoque = Convert.ToInt32(CdsItem["ITEM_ESTOQUE"]);

                // Stays null when the column is empty. The later deletes keyed on it then match no
                // rows, because a comparison with NULL is never true in SQL.
                int? NroLancamentoSol = null;
                if (!string.IsNullOrEmpty(Convert.ToString(CdsItem["NRO_LANCAMENTO_SOL"])))
                {
                    NroLancamentoSol = Convert.ToInt32(CdsItem["NRO_LANCAMENTO_SOL"]);
                }

                // The item description, used only as a field of the log entry written in the
                // non-requisitioned branch.
                string RetornoSQL = null;
                if (!string.IsNullOrEmpty(Convert.ToString(CdsItem["DES_ITEM_ESTOQUE"])))
                {
                    RetornoSQL = CdsItem["DES_ITEM_ESTOQUE"].ToString();
                }

                ar = string.Empty;

                if (bEstorna)
                {
                    bool xGarLANRERIARecall = false;
                    // The brand is looked up again for every selected row inside the loop. Only
                    // RALRETOR, CHRY and JEEP can have an LANRERIA recall warranty request, and for those
                    // the stock reversal is skipped.
                    string dealer = new GerRevendaModulo(DbContext).ObterMarca(empresa, revenda, transaction);
                    if (dealer == "RALRETOR" || dealer == "CHRY" || dealer == "JEEP")
                    {
                        ar = @" SELECT SOL.GAR_RECALL_LANRERIA " +
                          " FROM OFI_SOLICITACAO SOL " +
                          " WHERE SOL.EMPRESA = :empresa " +
                          " AND SOL.REVENDA = :revenda " +
                          " AND SOL.CONTATO = :contato " +
                          " AND SOL.NRO_SOLICITACAO = :nroSolicitacao " +
                          " AND SOL.SITUACAO <> 8 " +
                          " AND SOL.TIPO_SERVICO_OS = 'G' ";

                        // The flag is true only when the request is not in situation 8, is of
                        // service type 'G' and GAR_RECALL_LANRERIA is "S". Any other result, including
                        // no row, leaves stock movement enabled.
                        xGarLANRERIARecall = DbContext.ObterScalar<string>(ar, new { empresa, revenda, contato, nroSolicitacao }, transaction) == "S";
                    }

                    // Situation "R" rows have been handed out for the order. They are returned by
                    // adding an offsetting line and a slip rather than by deleting the original
                    // line.
                    if (situacao == "R")
                    {
                        // caso a pecas seja para a O.S. faz isso.             
                        if (!xGarLANRERIARecall)
                        {
                            var AlocaItem = new MovimentaItemModulo(DbContext);
                            // Takes the quantity back out of the item's allocated workshop stock.
                            // For example, quantidade 3 posts -3 to ALOCADA.
                            AlocaItem.MovimentaItem(empresa, revenda, itemEstoque, "ALOCADA", "OFICINA", quantidade * -1, null, transaction);
                        }



                        // A fresh launch number within this order, used for the counter-line and
                        // for the slip row that points to it.
                        int NovoLancamento = funcoesGerais.BuscaProximoNumeroTran(empresa, revenda, "OFI_PECA_OS", nroOs.ToString(), 1, "",
                        0, transaction);


                        // With more than one taxation in use, the item is first removed through
                        // ExclusaoItemOs, and then the request's extra-taxation budget rows are
                        // removed.
                        if (pecParametrosDmsModulo.UsaMaisDeUmaTributacao(empresa, revenda, transaction))
                        {
                            ordemServicoModulo.ExclusaoItemOs(empresa, revenda, contato, nroSolicitacao, NroSolicitacao);

                            // Filtered only by request number, so this clears the MAISTRIB rows
                            // for the whole request, not only for this line.
                            ar = @"delete from OFI_ORCAMENTO_MAISTRIB
                                           where EMPRESA = :empresa
                                             and REVENDA = :revenda
                                             and CONTATO = :contato
                                             and NRO_SOLICITACAO = :nro_solicitacao ";


                            DbContext.Execute(ar,
                                new
                                {
                                    empresa,
                                    revenda,
                                    contato,
                                    nro_solicitacao = nroSolicitacao
                                },
                                transaction);
                        }

                        // Optional columns are converted only when they hold a value; otherwise
                        // they are inserted as NULL.
                        char? tipoDesconto = null;
                        int? mecanico = null;

                        if (!string.IsNullOrEmpty(Convert.ToString(CdsItem["TIPO_DESCONTO"])))
                        {
                            tipoDesconto = Convert.ToChar(CdsItem["TIPO_DESCONTO"]);
                        }

                        if (!string.IsNullOrEmpty(Convert.ToString(CdsItem["MECANICO"])))
                        {
                            mecanico = Convert.ToInt32(CdsItem["MECANICO"]);
                        }

                        // The original line is marked as fully returned and unlinked from the
                        // request. It is keyed by the row's own NRO_LANCAMENTO, so it also works
                        // when nroLancamento is 0 and every row is returned.
                        ar = @"update OFI_PECA_OS 
                                             set NRO_LANCAMENTO_SOL = null,
                                                 QTD_DEVOLVIDA = QUANTIDADE
                                           where EMPRESA = :empresa
                                             and REVENDA = :revenda
                                             and NRO_OS = :nroOs
                                             and NRO_LANCAMENTO = :nroLancamento ";
                        DbContext.Execute(ar,
                            new
                            {
                                empresa,
                                revenda,
                                contato,
                                nroOs,
                                nroLancamento = NroSolicitacao
                            },
                          transaction);


                        // The counter-line has a negative quantity, zero discounts,
                        // TIPO_LANCAMENTO 2 and situation 'R'. It is tied to the same request and
                        // request line, so summing the order's lines nets the returned part to
                        // zero.
                        ar = @"INSERT INTO OFI_PECA_OS " +
                  " (EMPRESA, " +
                  "  REVENDA, " +
                  "  NRO_OS, " +
                  "  NRO_LANCAMENTO, " +
                  "  CONTATO, " +
                  "  NRO_SOLICITACAO, " +
                  "  NRO_LANCAMENTO_SOL, " +
                  "  ITEM_ESTOQUE, " +
                  "  VENDEDOR, " +
                  "  MECANICO, " +
                  "  TIPO_SERVICO, " +
                  "  QUANTIDADE, " +
                  "  VAL_DESCONTO, " +
                  "  PER_DESCONTO, " +
                  "  VAL_UNITARIO, " +
                  "  TIPO_LANCAMENTO, " +
                  "  TIPO_DESCONTO, " +
                  "  SITUACAO," +
                  "  INDTOT" +
                  ") " +
                  "VALUES" +
                  " (:empresa, " +
                  "  :revenda, " +
                  "  :nroOs, " +
                  "  :Novo_Lancamento, " +
                  "  :contato, " +
                  " :nro_solicitacao, " +
                  " :nro_lancamento_sol, " +
                  " :item_estoque, " +
                  " :vendedor, " +
                  " :mecanico, " +
                  " :tipo_servico, " +
                  " :quantidade, " +
                  " :val_desconto, " +
                  " :per_desconto, " +
                  " :val_unitario, " +
                  " :tipo_lancamento, " +
                  " :tipo_desconto, " +
                  " :situacao, " +
                  " :indTot)";

                        DbContext.Execute(ar,
                            new
                            {
                                empresa,
                                revenda,
                                nroOs,
                                Novo_Lancamento = NovoLancamento,
                                contato,
                                nro_solicitacao = nroSolicitacao,
                                nro_lancamento_sol = NroLancamentoSol,
                                item_estoque = itemEstoque,
                                vendedor = Convert.ToInt32(CdsItem["VENDEDOR"]),
                                mecanico,
                                tipo_servico = Convert.ToString(CdsItem["TIPO_SERVICO"]),
                                quantidade = quantidade * -1,
                                val_desconto = 0,
                                per_desconto = 0,
                                val_unitario = Convert.ToDecimal(CdsItem["VAL_UNITARIO"]),
                                tipo_lancamento = 2,
                                tipo_desconto = tipoDesconto,
                                situacao = 'R',
                                indTot = lcOrdemImpressao
                            }, transaction);


                        // The slip row is of type 'D' and direction 'D', in situation 'A', with
                        // the positive quantity. Its NRO_LANCAMENTO points at the counter-line
                        // just inserted, not at the original line.
                        ar = @"INSERT INTO PEC_ROMANEIO (EMPRESA, " +
                            " REVENDA, " +
                            " CONTATO, " +
                            " ROMANEIO, " +
                            " IMPRESSORA, " +
                            " ITEM_ESTOQUE, " +
                            " TIPO, " +
                            " DIRECAO, " +
                            " SOLICITANTE, " +
                            " QUANTIDADE, " +
                            " SITUACAO, " +
                            " ORDEM_IMPRESSAO, " +
                            " NRO_OS, " +
                            " NRO_LANCAMENTO) " +
                            " values ( " +
                            " :empresa, " +
                            " :revenda, " +
                            " :contato, " +
                            " :Nr_Romaneio, " +
                            " :impressora, " +
                            " :item_estoque, " +
                            " 'D', " +
                            "'D', " +
                            " :usuario, " +
                            " :quantidade, " +
                            " 'A', " +
                            " :iLcOrdemImpressao, " +
                            " :nroOs, " +
                            " :Novo_Lancamento)";

                        // The printer is resolved per item, so rows on the same slip can carry
                        // different printers.
                        DbContext.Execute(ar,
                            new
                            {
                                empresa,
                                revenda,
                                contato,
                                Nr_Romaneio = numeroRomaneioMax,
                                impressora = configuraRomaneioModulo.CalculaImpressora(empresa, revenda, impressoraPadrao, itemEstoque, transaction),
                                item_estoque = itemEstoque,
                                usuario,
                                quantidade,
                                iLcOrdemImpressao = solicitante,
                                nroOs,
                                Novo_Lancamento = NovoLancamento
                            }, transaction);


                        // Removes the requested-part line that fed this OS line, located through
                        // NRO_LANCAMENTO_SOL read from the row.
                        ar = @"delete from OFI_PECA_SOLICITADA
                                           where EMPRESA = :empresa
                                             and REVENDA = :revenda
                                             and CONTATO = :contato
                                             and NRO_SOLICITACAO = :nro_solicitacao
                                             and NRO_LANCAMENTO = :NroLancamentoSol ";
                        DbContext.Execute(ar,
                            new
                            {
                                empresa,
                                revenda,
                                contato,
                                nro_solicitacao = nroSolicitacao,
                                NroLancamentoSol
                            }, transaction);
                        // Set once any row takes this branch and never cleared by later rows.
                        gravouRomaneio = true;
                    }
                    else
                    {
                        // Rows that were not handed out are only budgeted. Their reversal lowers
                        // ORCADA instead of ALOCADA, and the rows are deleted outright.
                        if (!xGarLANRERIARecall)
                        {
                            var AlocaItem = new MovimentaItemModulo(DbContext);
                            AlocaItem.MovimentaItem(empresa, revenda, itemEstoque, "ORCADA", "OFICINA", quantidade * -1, null, transaction);
                        }


                        // The pending-part entry is keyed by the row's NRO_LANCAMENTO, not by
                        // NRO_LANCAMENTO_SOL.
                        ar = @"DELETE FROM OFI_PECA_PENDENTE " +
                    " WHERE EMPRESA = :empresa " +
                    "    AND REVENDA = :revenda " +
                    "    AND CONTATO = :contato " +
                    "    AND NRO_SOLICITACAO = :nroSolicitacao " +
                    "    AND NRO_LANCAMENTO = :nroLancamento  ";


                        DbContext.Execute(ar,
                            new
                            {
                                empresa,
                                revenda,
                                contato,
                                nroSolicitacao,
                                nroLancamento = NroSolicitacao
                            }, transaction);

                        // ExclusaoItemOs runs before the OS line below is deleted.
                        ordemServicoModulo.ExclusaoItemOs(empresa, revenda, contato, nroSolicitacao, NroSolicitacao);
                        // Deletes the OS line itself, keyed by order, request and the row's
                        // NRO_LANCAMENTO.
                        ar = @"DELETE FROM OFI_PECA_OS " +
                    " WHERE EMPRESA = :empresa " +
                    "    AND REVENDA = :revenda " +
                    "    AND NRO_OS = :nroOs " +
                    "    AND NRO_SOLICITACAO = :nro_solicitacao " +
                    "    AND NRO_LANCAMENTO = :nroLancamento  ";


                        DbContext.Execute(ar,
                           new
                           {
                               empresa,
                               revenda,
                               nroOs,
                               nro_solicitacao = nroSolicitacao,
                               nroLancamento = NroSolicitacao
                           }, transaction);


                        ar = @"DELETE FROM OFI_PECA_PENDENTE " +
                      " WHERE EMPRESA = :empresa " +
                      "    AND REVENDA = :revenda " +
                      "    AND CONTATO = :contato " +
                      "    AND NRO_SOLICITACAO = :nroSolicitacao " +
                      "      AND NRO_LANCAMENTO = :nroLancamento  ";


                        DbContext.Execute(ar,
                            new
                            {
                                empresa,
                                revenda,
                                contato,
                                nroSolicitacao,
                                nroLancamento = NroSolicitacao
                            }, transaction);

                        // The archive insert below runs only when this select finds no
                        // ITEM_ESTOQUE, so an existing archive row is not duplicated.
                        ar = @"Select ITEM_ESTOQUE from OFI_PECA_SOLICITADA_EXCL
                                   where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and CONTATO = :contato
                                   and NRO_SOLICITACAO = :nroSolicitacao
                                   and NRO_LANCAMENTO = :nroLancamento ";

                        if (string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(ar,
                              new
                              {
                                  empresa,
                                  revenda,
                                  contato,
                                  nroSolicitacao,
                                  nroLancamento = NroSolicitacao
                              }, transaction)))
                        {
                            // The requested part is copied into OFI_PECA_SOLICITADA_EXCL before it
                            // is deleted further down, so the two statements must keep this order.
                            ar = @"insert
                                        into
                                        OFI_PECA_SOLICITADA_EXCL
                                        (EMPRESA,
                                        REVENDA,
                                        CONTATO,
                                        NRO_SOLICITACAO,
                                        NRO_LANCAMENTO,
                                        ITEM_ESTOQUE,
                                        QUANTIDADE,
                                        VAL_UNITARIO,
                                        VAL_DESCONTO,
                                        PER_DESCONTO)
                                      select
                                        OPS.EMPRESA,
                                        OPS.REVENDA,
                                        OPS.CONTATO,
                                        OPS.NRO_SOLICITACAO,
                                        OPS.NRO_LANCAMENTO,
                                        OPS.ITEM_ESTOQUE,
                                        OPS.QUANTIDADE,
                                        OPS.VAL_UNITARIO,
                                        OPS.VAL_DESCONTO,
                                        OPS.PER_DESCONTO
                                      from OFI_PECA_SOLICITADA OPS
                                      where
                                        OPS.EMPRESA = :empresa
                                      and OPS.REVENDA = :revenda
                                      and OPS.CONTATO = :contato
                                      and OPS.NRO_SOLICITACAO = :nroSolicitacao
                                      and OPS.NRO_LANCAMENTO = :nroLancamento  ";
                            DbContext.Execute(ar,
                                new
                                {
                                    empresa,
                                    revenda,
                                    contato,
                                    nroSolicitacao,
                                    nroLancamento = NroLancamentoSol
                                }, transaction);
                        }

                        // Clears the extra-taxation budget rows of just this request line, unlike
                        // the request-wide delete in the "R" branch.
                        ar = @"DELETE FROM OFI_ORCAMENTO_MAISTRIB " +
                    " WHERE EMPRESA = :empresa " +
                    "    AND REVENDA = :revenda " +
                    "    AND CONTATO = :contato " +
                    "    AND NRO_SOLICITACAO = :nroSolicitacao " +
                    "    AND NRO_LANCAMENTO = :nroLancamento  ";


                        DbContext.Execute(ar,
                                new
                                {
                                    empresa,
                                    revenda,
                                    contato,
                                    nroSolicitacao,
                                    nroLancamento = NroLancamentoSol
                                }, transaction);


                        // The requested-part row is removed last, after it has been archived.
                        ar = @"DELETE FROM OFI_PECA_SOLICITADA " +
                    " WHERE EMPRESA = :empresa " +
                    "    AND REVENDA = :revenda " +
                    "    AND CONTATO = :contato " +
                    "    AND NRO_SOLICITACAO = :nroSolicitacao " +
                    "    AND NRO_LANCAMENTO = :nroLancamento  ";


                        DbContext.Execute(ar,
                                new
                                {
                                    empresa,
                                    revenda,
                                    contato,
                                    nroSolicitacao,
                                    nroLancamento = NroLancamentoSol
                                }, transaction);

                        // The log entry has kind "P" and action "E". It carries the method's
                        // nroLancamento argument, which is 0 when every row was selected, together
                        // with the row's request number and description.
                        ar = SQLLogLancamento(empresa, revenda, usuario, "P", contato.ToString(),
                            nroLancamento.ToString(), RetornoSQL,
                            nroSolicitacao.ToString(), "",
                            "", "", nroOs.ToString(), "E", null);

                        DbContext.Execute(ar, transaction: null);
                    }

                    // Reads the item's budgeted and allocated totals after this row's movement, so
                    // the result reflects the reversal just posted.
                    ar = @"SELECT QTD_ORCADA, QTD_ALOCADA " +
              " FROM PEC_ITEM_REVENDA " +
              " WHERE EMPRESA = :empresa " +
              "    AND REVENDA = :revenda " +
              "    AND ITEM_ESTOQUE = :item_estoque ";

                    dc = DbContext.ToDictionary(ar,
                        new
                        {
                            empresa,
                            revenda,
                            item_estoque = itemEstoque
                        }, transaction);

                    // Reset for each row. When the item has no PEC_ITEM_REVENDA row, both stay
                    // zero and tipo is left as it was.
                    qtdOrcada = 0;
                    qtdAlocada = 0;
                    if (dc != null)
                    {
                        qtdOrcada = Convert.ToDecimal(dc["QTD_ORCADA"]);
                        qtdAlocada = Convert.ToDecimal(dc["QTD_ALOCADA"]);
                    }

                    // A negative total marks which figure went below zero. Allocated is checked
                    // last and wins when both are negative. tipo is never cleared, so a value set
                    // by an earlier row survives later rows.
                    if (qtdOrcada < 0)
                    {
                        tipo = "Orcada";
                    }

                    if (qtdAlocada < 0)
                    {
                        tipo = "Alocada";
                    }
                }
            }
            return funcaoOk;
        }

        /// <summary>
        /// Atualiza serviços rejeitados e copia para a tabela de histórico 
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <param name="nroSolicitacao"></param>
        /// <param name="nroLancamento"></param>
        public void AtualizaServicosRejeitados(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction trasanction = null)
        {
            // Any existing budget copy of this service is deleted first, so that the insert below
            // does not add a second copy when the method is called again.
            ValidaSeJaExisteRegistroOrcamento(empresa, revenda, contato, nroSolicitacao, nroLancamento, trasanction);

            // Copies the requested service into OFI_SERVICO_ORCAMENTO under the request's budget
            // number. Nothing is inserted when the request has no NRO_ORCAMENTO.
            string ar = @"INSERT INTO OFI_SERVICO_ORCAMENTO 
                  (EMPRESA,REVENDA,CONTATO,NRO_ORCAMENTO,NRO_SOLICITACAO, 
                   NRO_LANCAMENTO,SITUACAO,ESPECIALIDADE,MECANICO,KIT,SERVICO, 
                   QUANTIDADE,VAL_UNITARIO,VAL_DESCONTO,PER_DESCONTO 
                   ,VAL_AJUSTADO,TIPO_DESCONTO,AGENDADO,DESCRICAO)  
                 select SS.EMPRESA,SS.REVENDA,SS.CONTATO,SL.NRO_ORCAMENTO, 
                        SS.NRO_SOLICITACAO,SS.NRO_LANCAMENTO,SS.SITUACAO, 
                        SS.ESPECIALIDADE,SS.MECANICO,SS.KIT,SS.SERVICO, 
                        SS.QUANTIDADE,SS.VAL_UNITARIO,SS.VAL_DESCONTO, 
                        SS.PER_DESCONTO,SS.VAL_AJUSTADO,SS.TIPO_DESCONTO, 
                        SS.AGENDADO,SS.DESCRICAO 
                   from OFI_SERVICO_SOLICITADO SS 
                  inner join OFI_SOLICITACAO SL 
                     on (SL.EMPRESA = SS.EMPRESA and 
                         SL.REVENDA = SS.REVENDA and 
                         SL.CONTATO = SS.CONTATO and 
                         SL.NRO_SOLICITACAO = SS.NRO_SOLICITACAO)
                  where SS.EMPRESA = :empresa 
                    and SS.REVENDA = :revenda  
                    and SS.CONTATO = :contato 
                    and SS.NRO_SOLICITACAO = :nroSolicitacao 
                    and SS.NRO_LANCAMENTO = :nroLancamento 
                    and SL.NRO_ORCAMENTO IS NOT NULL";
            DbContext.Execute(ar, new { empresa, revenda, contato, nroLancamento, nroSolicitacao }, trasanction);
        }

        /// <summary>
        /// Removes the budget copy of one service line, but only when a copy exists whose request
        /// carries a budget number.
        /// </summary>
        private void ValidaSeJaExisteRegistroOrcamento(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction trasanction)
        {
            string ar = @"select 1 from ofi_servico_orcamento SS
                            inner join OFI_SOLICITACAO SL 
                                 on (SL.EMPRESA = SS.EMPRESA and 
                                     SL.REVENDA = SS.REVENDA and 
                                     SL.CONTATO = SS.CONTATO and 
                                     SL.NRO_SOLICITACAO = SS.NRO_SOLICITACAO)
                            where SS.EMPRESA = :empresa 
                                and SS.REVENDA = :revenda  
                                and SS.CONTATO = :contato 
                                and SS.NRO_SOLICITACAO = :nroSolicitacao 
                                and SS.NRO_LANCAMENTO = :nroLancamento 
                                and SL.NRO_ORCAMENTO IS NOT NULL";

            // The select returns 1 for each matching row, so any match sets the flag.
            bool jaExisteOrcamento = DbContext.ObterScalar<int>(ar, new { empresa, revenda, contato, nroSolicitacao, nroLancamento }, trasanction) > 0;

            if (jaExisteOrcamento)
            {
                // The delete is not joined to OFI_SOLICITACAO, so it removes every budget row with
                // this key once the check above has found one.
                string delete = @"delete from ofi_servico_orcamento 
                                        where EMPRESA = :empresa 
                                            and REVENDA = :revenda  
                                            and CONTATO = :contato 
                                            and NRO_SOLICITACAO = :nroSolicitacao 
                                            and NRO_LANCAMENTO = :nroLancamento";

                DbContext.Execute(delete, new { empresa, revenda, contato, nroSolicitacao, nroLancamento }, trasanction);
            }
        }

        /// <summary>
        /// Loads one requested part together with its request's service type and the attendance's
        /// salesperson into a PecaSolicitadaDataResult.
        /// </summary>
        private PecaSolicitadaDataResult ObterPecaSolicitadaDataResult(int empresa, int revenda, int contato, int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
        {
            // The aliases match the result type's property names. OFI_ATENDIMENTO is joined only
            // on company, dealer and contact.
            var ar = @" select PS.KIT       Kit, " +
          "        PS.CONTATO     Contato, " +
          "        PS.NRO_SOLICITACAO NroSolicitacao, " +
          "        PS.NRO_LANCAMENTO  NroLancamento, " +
          "        PS.ITEM_ESTOQUE ItemEstoque, " +
          "        PS.QUANTIDADE Quantidade, " +
          "        PS.VAL_DESCONTO ValDesconto, " +
          "        PS.PER_DESCONTO PerDesconto, " +
          "        PS.VAL_UNITARIO ValUnitario, " +
          "        PS.TIPO_DESCONTO Tipo, " +
          "        PS.ITEM_ESTOQUE, " +
          "        SOL.TIPO_SERVICO, " +
          "        ATE.VENDEDOR " +
          "       from OFI_PECA_SOLICITADA PS, " +
          "        OFI_SOLICITACAO SOL, " +
          "        OFI_ATENDIMENTO ATE " +
          "       where PS.EMPRESA          = :empresa " +
          "       and PS.REVENDA          = :revenda " +
          "       and PS.CONTATO          = :contato " +
          "       and PS.NRO_SOLICITACAO  = :nroSolicitacao " +
          "       and PS.NRO_LANCAMENTO   = :nroLancamento " +
          "      and SOL.EMPRESA         = PS.EMPRESA " +
          "      and SOL.REVENDA         = PS.REVENDA " +
          "      and SOL.CONTATO         = PS.CONTATO " +
          "      and SOL.NRO_SOLICITACAO = PS.NRO_SOLICITACAO " +
          "      and ATE.EMPRESA         = PS.EMPRESA " +
          "      and ATE.REVENDA         = PS.REVENDA " +
          "      and ATE.CONTATO         = PS.CONTATO ";


            return DbContext.Obter<PecaSolicitadaDataResult>(ar, new { empresa, revenda, contato, nroSolicitacao, nroLancamento }, transaction);
        }

        /// <summary>
        /// Busca o próximo número de registro dentro da tabela de Controle de Números Sequênciais
        /// </summary>
        /// <param name="empresa">Código da Empresa</param>
        /// <param name="revenda">Código do Estabelecimento</param>
        /// <param name="numerador">Índice de Controle do Número de Registro</param>
        /// <param name="tabela">Código da Tabela</param>
        /// <param name="dbTransaction"></param>
        /// <returns>Próximo Código da Tabela Referência</returns>
        public long BuscaProximoNumeroEmGerNumerador(int empresa, int revenda, string numerador, string tabela, IDbTransaction dbTransaction = null)
        {
            // The current value is read before the counter is changed, and it is the number this
            // method hands out.
            var sqlSelect = @"SELECT PROXIMO_NUMERO from GER_NUMERADOR
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NUMERADOR = :numerador AND TABELA = :tabela";
            var parameters = new { empresa, revenda, numerador, tabela };
            var proximoNumero = DbContext.ObterScalar<long?>(sqlSelect, parameters, dbTransaction);


            string sqlUpdate;
            // An existing counter is incremented in place. For example, a stored 7 becomes 8 and 7
            // is returned.
            if (proximoNumero != null)
            {
                sqlUpdate = @"UPDATE GER_NUMERADOR SET PROXIMO_NUMERO = PROXIMO_NUMERO + 1 
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NUMERADOR = :numerador AND TABELA = :tabela";
            }
            else
            {
                // A missing counter is created already holding 2, so this call returns 1 and the
                // next call returns 2.
                proximoNumero = 1;
                sqlUpdate = @"INSERT INTO GER_NUMERADOR (EMPRESA, REVENDA, NUMERADOR, TABELA, PROXIMO_NUMERO) 
                        VALUES (:empresa, :revenda, :numerador, :tabela, 2)";
            }

            // A transaction of its own is opened only when the caller passes none. The first read
            // above runs before it, outside that transaction.
            DbTransaction trInterno = null;
            if (dbTransaction == null)
            {
                trInterno = DbContext.BeginTrasaction();
            }
            try
            {
                DbContext.Execute(sqlUpdate, parameters, dbTransaction ?? trInterno);
                var valorAposIncremento = DbContext.ObterScalar<long?>(sqlSelect, parameters, dbTransaction ?? trInterno);

                // The counter is reread inside the transaction and must equal the handed-out value
                // plus one. If the row changed between the first read and the update, the mismatch
                // throws and nothing is committed.
                if (proximoNumero.GetValueOrDefault() + 1 != valorAposIncremento.GetValueOrDefault())
                {
                    throw new BeltaroException($"Falha ao inserir incremento no numerador {numerador} da tabela {tabela}", new StackTrace(true));
                }

                if (dbTransaction == null)
                {
                    DbContext.CommitTransaction(trInterno);
                }
            }
            catch (Exception)
            {
                // Only the transaction this method opened is rolled back here. A caller's
                // transaction is left for the caller to handle, and the exception is rethrown
                // either way.
                if (dbTransaction == null)
                {
                    DbContext.RollbackTransaction(trInterno);
                }

                throw;
            }
            return proximoNumero.Value;
        }

        /// <summary>
        /// Reads the next part number or the next service number of an order. The column name comes
        /// from one of two fixed strings, so only those names are interpolated into the SQL. It
        /// returns null when the order row is missing or the column is null.
        /// </summary>
        public int? ConsultaProximoItemOs(int empresa, int revenda, int numeroOs, bool pesquisaPeca, IDbTransaction dbTransaction = null)
        {
            string nomeColuna = pesquisaPeca ? "BRIRAZO_PECA" : "PROXIMO_SERVICO";
            string sqlSelect = $@"SELECT {nomeColuna} FROM OFI_ORDEM_SERVICO
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :numeroOs";

            var parameters = new { empresa, revenda, numeroOs };
            return DbContext.ObterScalar<int?>(sqlSelect, parameters, dbTransaction);
        }

        public int BuscaProximoItemOs(int empresa, int revenda, int numeroOs, bool pesquisaPeca, IDbTransaction dbTransaction = null)
        {
            // A null result means no counter is available. The method then returns 1 without
            // writing anything.
            var proximoNumero = ConsultaProximoItemOs(empresa, revenda, numeroOs, pesquisaPeca, dbTransaction);

            if (proximoNumero != null)
            {
                // When the caller passes no transaction, the method opens its own, as
                // BuscaProximoNumeroEmGerNumerador does.
                DbTransaction trInterno = null;
                if (dbTransaction == null)
                {
                    trInterno = DbContext.BeginTrasaction();
                }
                try
                {
                    string nomeColuna = pesquisaPeca ? "BRIRAZO_PECA" : "PROXIMO_SERVICO";
                    var parameters = new { empresa, revenda, numeroOs };
                    string sqlUpdate = $@"UPDATE OFI_ORDEM_SERVICO SET {nomeColuna} = {nomeColuna} + 1 
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :numeroOs";
                    DbContext.Execute(sqlUpdate, parameters, dbTransaction ?? trInterno);
                    // The reread value must be the old value plus one. For example,
                    // PROXIMO_SERVICO 4 becomes 5 and 4 is returned; any other reread value throws
                    // and rolls back an internal transaction.
                    var valorAposIncremento = ConsultaProximoItemOs(empresa, revenda, numeroOs, pesquisaPeca, dbTransaction ?? trInterno);

                    if (proximoNumero.GetValueOrDefault() + 1 != valorAposIncremento.GetValueOrDefault())
                    {
                        throw new BeltaroException($"Falha ao inserir incremento no numerador {nomeColuna} da tabela OFI_ORDEM_SERVICO", new StackTrace(true));
                    }

                    if (dbTransaction == null)
                    {
                        DbContext.CommitTransaction(trInterno);
                    }
                }
                catch (Exception)
                {
                    if (dbTransaction == null)
                    {
                        DbContext.RollbackTransaction(trInterno);
                    }

                    throw;
                }
            }
            // Returns the value read before the increment, or 1 when the order had no counter
            // value.
            return proximoNumero ?? 1;
        }
    }
}
