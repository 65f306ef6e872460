/*
 * Reads requested-part rows for a service contact and moves parts into or out of a service order.
 * The read methods run parameterized SQL through DbContext, optionally inside a caller's
 * transaction. AlocarDevolverPecasPorOs first checks approval (for returns) and validates the
 * request, then opens one transaction and handles each part. The allocate path writes slip,
 * requested-part and order rows, and the return path goes through VerificaQuantidadeDevolvida.
 * After the loop, new slip rows are numbered per printer. The transaction is committed only when
 * every part succeeded; otherwise it is rolled back and VerificaItemNegativo throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Interfaces.Contabilidade;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Seguranca.Modulo;
using Dapper;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Utils;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiPecaSolicitadaModulo : BaseModulo
    {
        /// <summary>
        /// Lists the contact's requested parts in situation 4, each tagged with the state of its
        /// latest transfer request. A transfer joins only when company, resale, contact, request
        /// and entry numbers all match, and parts without any transfer still appear through the
        /// left join.
        /// </summary>
        public List<OfiPecaSolicitadaAlocarModel> ObterListaPecaSolicitado(OfiPecaSolicitadaBaseModel model, IDbTransaction dbTransaction = null)
        {
            // IdTransferencia is the newest transfer id when the transfer's contact has a billing
            // header in status F with an invoice number. It is -1 when a transfer exists but has
            // no invoice number, and 0 when there is no transfer. Sorting it descending gives
            // invoiced transfers first, newest on top, then untransferred parts, then pending
            // ones: 57, 12, 0, -1. Transfers in status 4 or with a NOVO_ID are dropped before the
            // max is taken.
            string strsql = SELECT_OFI_PECA_SOLICITADO + @" ,case When coalesce( PPTS.NumeroNota,0) > 0 then PPTS.IdTransferencia else case When coalesce(PPTS.IdTransferencia,0) > 0 then -1 else 0 end end IdTransferencia
                      FROM OFI_PECA_SOLICITADA OPS
                      left join (select max(PPTS.ID) IdTransferencia,
                                        PPTS.EMPRESA,
                                        PPTS.REVENDA,
                                        PPTS.CONTATO_PEDIDO,
                                        PPTS.NRO_SOLICITACAO,
                                        PPTS.NRO_LANCAMENTO,
                                        FMCT.NumeroNota
                                   from PEC_PEDIDO_TRANSF_SIMPLIFICADA PPTS
                                   left JOIN (SELECT MAX(FMC.NUMERO_NOTA_FISCAL) AS NumeroNota,
		                                             FMC.EMPRESA,
		                                             FMC.REVENDA,
		                                             FMC.CONTATO
		                                        FROM FAT_MOVIMENTO_CAPA FMC
		                                       WHERE FMC.STATUS = 'F'
		                                       GROUP BY FMC.EMPRESA, FMC.REVENDA, FMC.CONTATO
		                                     ) FMCT  ON (FMCT.EMPRESA = PPTS.EMPRESA
		                                             and FMCT.REVENDA = PPTS.REVENDA_TRANSF
		                                             and FMCT.CONTATO = PPTS.CONTATO_TRANSF)
                                    where PPTS.STATUS != '4'
                                    and COALESCE(PPTS.NOVO_ID,0) = 0
                                    group by PPTS.EMPRESA,
                                            PPTS.REVENDA,
                                            PPTS.CONTATO_PEDIDO,
                                            PPTS.NRO_SOLICITACAO,
                                            PPTS.NRO_LANCAMENTO,
                                            FMCT.NumeroNota
                                ) PPTS on (PPTS.EMPRESA = OPS.EMPRESA
                                        and PPTS.REVENDA = OPS.REVENDA
                                        and PPTS.CONTATO_PEDIDO = OPS.CONTATO
                                        and PPTS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO
                                        and PPTS.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO)
                      WHERE OPS.EMPRESA = :Empresa
                        AND OPS.REVENDA = :Revenda
                        AND OPS.CONTATO = :Contato
                        AND OPS.SITUACAO = 4
                      order by case When coalesce( PPTS.NumeroNota,0) > 0 then PPTS.IdTransferencia else case When coalesce(PPTS.IdTransferencia,0) > 0 then -1 else 0 end end desc";
            // Only Empresa, Revenda and Contato of the model are bound; its other fields do not
            // filter the result.
            return DbContext.ObterLista<OfiPecaSolicitadaAlocarModel>(strsql, new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = model.Contato,
            }, dbTransaction);
        }

        /// <summary>
        /// Returns SITUACAO from a requested-part row of the contact whose situation is above 1.
        /// The query has no ordering, so when several rows qualify, the SQL does not fix which
        /// value comes back.
        /// </summary>
        public int? ConsultaSituacaoContato(int empresa, int revenda, long contato)
        {
            string sql = "SELECT SITUACAO " +
                         "  FROM OFI_PECA_SOLICITADA " +
                         " WHERE EMPRESA = :empresa" +
                         "   AND REVENDA = :revenda" +
                         "   AND CONTATO = :contato" +
                         "   AND SITUACAO > 1 ";
            return DbContext.ExecuteScalar<int?>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Lists situation-4 requested parts that have an open transfer for the same item: status
        /// 0, 2 or 3 and no NOVO_ID. This is an inner join that also matches ITEM_ESTOQUE, so parts
        /// without such a transfer are left out. A part with several matching transfers comes back
        /// once per transfer.
        /// </summary>
        public List<OfiPecaSolicitadaModel> ObterListaPecaSolicitadoTransferencia(OfiPecaSolicitadaBaseModel model, IDbTransaction dbTransaction = null)
        {
            string strsql = SELECT_OFI_PECA_SOLICITADO + @"  FROM OFI_PECA_SOLICITADA OPS
                        inner join PEC_PEDIDO_TRANSF_SIMPLIFICADA PPTS on (PPTS.EMPRESA = OPS.EMPRESA
                                                                    and PPTS.REVENDA = OPS.REVENDA
                                                                    and PPTS.CONTATO_PEDIDO = OPS.CONTATO
                                                                    and PPTS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO
                                                                    and PPTS.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO
                                                                    and PPTS.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE
                                                                    and PPTS.STATUS in ('0', '2', '3')
                                                                    and COALESCE(PPTS.NOVO_ID,0) = 0)
                      WHERE OPS.EMPRESA = :Empresa
                        AND OPS.REVENDA = :Revenda
                        AND OPS.CONTATO = :Contato
                        AND OPS.SITUACAO = 4";
            return DbContext.ObterLista<OfiPecaSolicitadaModel>(strsql, new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = model.Contato,
            }, dbTransaction);
        }

        /// <summary>
        /// Reads the Renault order type and the no-stock flag for one item of the contact. The
        /// filter has no request or entry number, so it does not narrow the match to a single
        /// request of that item.
        /// </summary>
        public RetornaDadosRenaultOfiPecaSolicitada DadosRenaOfiPecaSolicitada(int empresa, int revenda, long contato, int itemEstoque, IDbTransaction transaction = null)
        {
            return DbContext.Obter<RetornaDadosRenaultOfiPecaSolicitada>(@"SELECT OPS.TIPO_PEDIDO_RENAULT TipoPedidoRenault,
							   OPS.SEM_ESTOQUE SemEstoque
						  from OFI_PECA_SOLICITADA OPS
						 where OPS.EMPRESA = :empresa
						   and OPS.REVENDA = :revenda
					       and OPS.CONTATO = :contato
						   and OPS.ITEM_ESTOQUE = :itemEstoque",
                                                        new
                                                        {
                                                            empresa,
                                                            revenda,
                                                            contato,
                                                            itemEstoque
                                                        }, transaction);
        }

        /// <summary>
        /// Each column is aliased to the model's property name so the mapper can fill the list by
        /// name; the rows are filtered by the full request and entry key.
        /// </summary>
        public List<OfiPecaSolicitadaModel> ObtemOfiPecaSolicitadaPorNroLancamento(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
        {
            var sqlComando = @"SELECT	OPS.EMPRESA Empresa,
										OPS.REVENDA Revenda,
										OPS.CONTATO Contato,
										OPS.NRO_SOLICITACAO NroSolicitacao,
										OPS.NRO_LANCAMENTO NroLancamento,
										OPS.MOTIVO_CANCELAMENTO MotivoCancelamento,
										OPS.REVENDA_ESTOQUE RevendaEstoque,
										OPS.ROMANEIO Romaneio,
										OPS.SITUACAO Situacao,
										OPS.KIT Kit,
										OPS.ITEM_ESTOQUE ItemEstoque,
										OPS.QUANTIDADE Quantidade,
										OPS.QTD_ALOCADA QtdAlocada,
										OPS.VAL_UNITARIO ValUnitario,
										OPS.VAL_DESCONTO ValDesconto,
										OPS.PER_DESCONTO PerDesconto,
										OPS.VAL_AJUSTADO ValAjustado,
										OPS.TIPO_DESCONTO TipoDesconto,
										OPS.DTA_SOLICITACAO DtaSolicitacao,
										OPS.ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
										OPS.ITEM_ESTOQUE_PUB_PAF ItemEstoquePubPaf,
										OPS.TIPO_PEDIDO_RENAULT TipoPedidoRenault,
										OPS.NRO_OS_RENAULT NroOsRenault,
										OPS.SEM_ESTOQUE SemEstoque,
										OPS.COD_ITEM_PEDIDO_COMPRA CodItemPedidoCompra,
										OPS.OIID_ILS OiidIls,
										OPS.PECA_FABRICA PecaFabrica,
										OPS.ATUALIZAR_PRECO AtualizarPreco,
										OPS.ITEM_RECON ItemRecon,
										OPS.APROVACAO Aprovacao,
										OPS.INDTOT IndTot FROM OFI_PECA_SOLICITADA OPS
					   WHERE OPS.EMPRESA = :empresa
						 AND OPS.REVENDA = :revenda
						 AND OPS.CONTATO = :contato
						 AND OPS.NRO_SOLICITACAO = :nroSolicitacao
                         AND OPS.NRO_LANCAMENTO = :nroLancamento";

            return DbContext.ObterLista<OfiPecaSolicitadaModel>(sqlComando,
                new { empresa, revenda, contato, nroSolicitacao, nroLancamento },
                transaction);
        }

        /// <summary>
        /// Allocates or returns the request's parts for a service order and returns the slip
        /// (romaneio) number as text. Validations and the first number lookup happen before the
        /// transaction opens. Each per-part helper with a Requisicao suffix rolls back and throws
        /// on error, so a failure midway ends the loop with the transaction undone.
        /// </summary>
        public string AlocarDevolverPecasPorOs(AlocarDevolverPecasPorOsRequest request,
            IConfiguraRomaneioModulo pConfiguraRomaneioModulo = null,
            IPecRomaneioModulo pPecRomaneioModulo = null,
            IPecItemRevendaModulo pPecItemRevendaModulo = null,
            IOrdemServicoModulo pOrdemServicoModulo = null,
            IOfiSolicitacaoModulo pOfiSolicitacaoModulo = null
            )
        {
            // The module fields are overwritten with the arguments even when those are null. Later
            // code reads configuraRomaneioModulo, pecItemRevendaModulo and pecRomaneioModulo from
            // these fields, so the caller must pass them.
            ordemServicoModulo = pOrdemServicoModulo;
            ofiSolicitacaoModulo = pOfiSolicitacaoModulo;
            pecItemRevendaModulo = pPecItemRevendaModulo;
            pecRomaneioModulo = pPecRomaneioModulo;
            configuraRomaneioModulo = pConfiguraRomaneioModulo;

            // These values collect what went wrong across all parts and are passed by reference
            // into the helpers. VerificaItemNegativo reads them only when the commit is refused.
            var aprovacaoPendente = false;
            var aprovacaoMensagem = "";
            var verifMovItemEstoquePub = "";
            double verifMovQtd = 0;
            var verifMovEstoqueCerto = false;
            string verifMovTipo = "";
            decimal valorUnitarioPeca = 0;
            bool verifGravouRegistro = false;
            string verifMensagem = "";
            var verifMensagemItemNegativo = "";

            if (request.Operacao == EnumOperacao.Devolver)
            {
                // Returns need approval 556 for the contact and user. When it is not approved and
                // one is already pending, the call stops with status 412 and the approval's
                // message. When none is pending, an approval request is created and processing
                // goes on.
                if (!gerAprovacaoModulo.SolicitacaoAprovada(request.Empresa, request.Revenda, request.Contato, 556, request.Usuario, ref aprovacaoPendente, 0, 0, 0, 0, verificaTipoTela: false, ref aprovacaoMensagem))
                {
                    if (aprovacaoPendente)
                    {
                        throw new BeltaroException(aprovacaoMensagem, null, 412);
                    }
                    else
                    {
                        CriarAprovacaoUsuario(request);
                    }
                }
            }
            ValidaFormularioRomaneioUsuario(request);
            VerificaImpressoraCadastrada(request);
            VerificaPecasRequisitadasAlocadas(request);
            // The first slip number is drawn before the transaction starts. ProcessaListaRomaneio
            // may replace it with later numbers through its ref parameter.
            var numeroRomaneio = funcoesGerais.BuscaProximoNumero(request.Empresa, request.Revenda, "PEC_ROMANEIO", "ROMANEIO");
            // The contact's print order is given to every slip row created in the allocate path.
            var ordemImpressao = configuraRomaneioModulo.BuscaOrdemImpressaoRomaneioDoContato(request.Empresa, request.Revenda, request.Contato, null);

            // All per-part writes, the slip renumbering and the order date update share this
            // transaction.
            var transaction = DbContext.BeginTrasaction();
            bool houveAlteracao = false;
            bool todasPecasOk = true;
            foreach (var ofiPecaDisponivel in request.Pecas)
            {
                // The success flags are reset at the start of each part. The commit decision below
                // reads the combined result of every part.
                verifGravouRegistro = true;
                // Only the helpers and the stock check below can turn these flags false for the
                // current part.
                verifMovEstoqueCerto = true;
                // Only allocation sets houveAlteracao, so slip renumbering runs only when at least
                // one part was allocated, never on a pure return.
                if (request.Operacao == EnumOperacao.Alocar)
                {
                    MovimentaItemRequisicao(request, ref verifGravouRegistro, ref verifMensagem, ofiPecaDisponivel, transaction);
                    // The slip row is created before the requested-part update and the order
                    // write, and all of them use the same slip number.
                    CriarRegistroPecRomaneioRequisicao(request, numeroRomaneio, ordemImpressao, ofiPecaDisponivel, transaction);
                    // update na pec item revenda
                    // update na ofi peca solicitada
                    // update na ofi peca os
                    AtualizarPecaSolicitadaRequisicao(request, ofiPecaDisponivel, transaction);
                    GravarPecaRequisicao(request, numeroRomaneio, ofiPecaDisponivel, transaction);
                    houveAlteracao = true;
                    funcoesGeraisOficinaModulo.SQLLogLancamento(request.Empresa,
                                          request.Revenda,
                                          request.Usuario,
                                          "P",
                                          request.Contato.ToString(),
                                          ofiPecaDisponivel.NroLancamento.ToString(),
                                          "",
                                          ofiPecaDisponivel.NroSolicitacao.ToString(),
                                          "",
                                          "",
                                          "",
                                          request.NroOs.ToString(), "R", transaction);
                }
                else
                {
                    // When the order has nothing to return for the part, the helper marks it
                    // failed and records its code instead of throwing. The loop then goes on and
                    // checks the remaining parts.
                    VerificaQuantidadeDevolvida(request, ref verifGravouRegistro, ref verifMensagemItemNegativo, ref valorUnitarioPeca, ref verifMensagem, transaction, ofiPecaDisponivel);
                }
                // After each part, the item's resale stock row is re-read inside the transaction
                // to see whether its budgeted or allocated quantity went below zero.
                TestarQuantidadeFicouNegativa(pecItemRevendaModulo.ObterRegistroPecItemRevenda(request.Empresa, request.Revenda, ofiPecaDisponivel.ItemEstoque, transaction), ref verifMovItemEstoquePub, ref verifMovQtd, ref verifMovEstoqueCerto, ref verifMovTipo, ofiPecaDisponivel);
                // One failing part is enough to refuse the commit; parts ok, failed, ok leave
                // todasPecasOk false.
                todasPecasOk = todasPecasOk && verifGravouRegistro && verifMovEstoqueCerto;
            }

            if (houveAlteracao)
            {
                ProcessaListaRomaneio(request, ref numeroRomaneio, transaction);
            }
            if (todasPecasOk)
            {
                DbContext.CommitTransaction();
            }
            else
            {
                // The rollback also undoes the slip renumbering. VerificaItemNegativo always
                // throws, so the return below is reached only after a commit.
                DbContext.RollbackTransaction();
                VerificaItemNegativo(verifMovItemEstoquePub, verifMovQtd, verifMovTipo, verifMensagem, verifMensagemItemNegativo);
            }
            // This is the last number ProcessaListaRomaneio assigned. It differs from the first
            // drawn number when open slips went to more than one printer.
            return numeroRomaneio.ToString();

        }

        /// <summary>
        /// Handles one returned part. The return goes ahead only if the order's return-quantity sum
        /// for this item and request is above zero. Otherwise the part is marked failed and its
        /// code joins a comma list: A, then B, gives "A, B".
        /// </summary>
        private void VerificaQuantidadeDevolvida(AlocarDevolverPecasPorOsRequest request, ref bool verifGravouRegistro, ref string verifMensagemItemNegativo, ref decimal valorUnitario, ref string verifMensagem, DbTransaction transaction, OfiPecaDisponivelPorOs ofiPecaDisponivel)
        {
            if (ofiPecaOSModulo.ObterSomatorioQuantidadeDevolucao(request.Empresa, request.Revenda, request.NroOs, ofiPecaDisponivel.ItemEstoque, ofiPecaDisponivel.NroSolicitacao, transaction) > 0)
            {
                //Movimenta Item Devolvido
                MovimentaItemDevolucao(request, ref verifGravouRegistro, ref verifMensagem, ofiPecaDisponivel, transaction);
                // The unit price defaults to the part's own value and is replaced by the order
                // row's price when that row exists. A missing row becomes an empty model so the
                // write below has an object to fill.
                valorUnitario = ofiPecaDisponivel.ValUnitario;

                //Atualiza a qtd devolvida e o valor da peça na OfiPecaOS
                OfiPecaOSModel ofiPecaOSModel = ofiPecaOSModulo.ObterOfiPecaOS(request.Empresa, request.Revenda, request.NroOs, ofiPecaDisponivel.NroLancamento, transaction);
                if (ofiPecaOSModel != null)
                {
                    valorUnitario = ofiPecaOSModel.ValUnitario;
                }
                else
                {
                    ofiPecaOSModel = new OfiPecaOSModel();
                }
                GravarDevolucaoOsItemDevolucao(request, ofiPecaOSModel, valorUnitario, transaction, ofiPecaDisponivel);
                // The order row is read again after the write, so the returned quantity is added
                // to the stored value: stored 1 and returning 2 gives QtdDevolvida 3. Discount
                // percentage and value are cleared on the returned row.
                ofiPecaOSModel = ofiPecaOSModulo.ObterOfiPecaOS(request.Empresa, request.Revenda, request.NroOs, ofiPecaDisponivel.NroLancamento, transaction);
                ofiPecaOSModel.QtdDevolvida = ofiPecaOSModel.QtdDevolvida + System.Convert.ToDecimal(ofiPecaDisponivel.Quantidade);
                ofiPecaOSModel.PerDesconto = 0;
                ofiPecaOSModel.ValDesconto = 0;
                AtualizaOfiPecaOsDevolucao(ofiPecaOSModel, transaction, ofiPecaDisponivel);

                // Removing the order item and adjusting the withheld ICMS happen after the
                // quantities are saved, in the same transaction.
                ExcluirItemOsDevolucao(request, transaction, ofiPecaDisponivel);
                AtualizaIcmsRetidoItemDevolvidoDevolucao(request, transaction, ofiPecaDisponivel);
            }
            else
            {
                verifGravouRegistro = false;
                verifMensagemItemNegativo = verifMensagemItemNegativo == string.Empty ? ofiPecaDisponivel.ItemEstoquePub : verifMensagemItemNegativo + ", " + ofiPecaDisponivel.ItemEstoquePub;
            }
        }

        /// <summary>
        /// Always throws, choosing one message by priority. Already-returned items come first, then
        /// the message set by the movement helpers. Last is a negative-quantity error naming the
        /// last flagged item, such as "Quantidade Alocada negativa [-2]".
        /// </summary>
        private static void VerificaItemNegativo(string verifMovItemEstoquePub, double verifMovQtd, string verifMovTipo, string verifMensagem, string verifItemNegativo)
        {
            if (verifItemNegativo != string.Empty)
            {
                throw new BeltaroException("Peça já devolvida na Ordem de Serviço - Item: " + verifItemNegativo, null, 500);
            }

            if (verifMensagem != string.Empty)
            {
                throw new BeltaroException(verifMensagem, null, 500);
            }

            throw new BeltaroException($"[Erro 2145] Erro ao gravar item [{verifMovItemEstoquePub}]. Quantidade {verifMovTipo} negativa [{verifMovQtd}]", null, 500);
        }

        /// <summary>
        /// Gives the contact's open slip rows (situation A) their final numbers and marks them I.
        /// Rows are taken in the order ObterListaRegistroPecRomaneio returns them. The number is
        /// kept while consecutive open rows share a printer, and a new one is drawn when the
        /// printer changes. Printers 1, 1, 2, 1 give N, N, M, P. A missing printer counts as 0.
        /// </summary>
        private void ProcessaListaRomaneio(AlocarDevolverPecasPorOsRequest request, ref int numeroRomaneio, DbTransaction transaction)
        {
            int x = 1;
            int? CodImp = null;
            long[] listaRomaneios = new long[10];
            foreach (var BuscaOfiPecaSolicitadaAtaRomaneio in pecRomaneioModulo.ObterListaRegistroPecRomaneio(request.Empresa, request.Revenda, request.Contato, transaction))
            {
                listaRomaneios[x] = BuscaOfiPecaSolicitadaAtaRomaneio.Romaneio;
                if (BuscaOfiPecaSolicitadaAtaRomaneio.Situacao == 'A')
                {
                    // CodImp stays null until the first open row, so that row always keeps the
                    // number passed in by the caller.
                    if (CodImp != null && BuscaOfiPecaSolicitadaAtaRomaneio.Impressora.GetValueOrDefault() != CodImp)
                    {
                        numeroRomaneio = funcoesGerais.BuscaProximoNumero(request.Empresa, request.Revenda, "PEC_ROMANEIO", "ROMANEIO");
                        x = x + 1;
                    }
                    CodImp = BuscaOfiPecaSolicitadaAtaRomaneio.Impressora.GetValueOrDefault();

                    BuscaOfiPecaSolicitadaAtaRomaneio.Romaneio = numeroRomaneio;
                    BuscaOfiPecaSolicitadaAtaRomaneio.Situacao = 'I';
                    // A failed slip update rolls back the whole transaction and throws a generic
                    // error, so no later row is processed.
                    try
                    {
                        pecRomaneioModulo.AlteraRegistroPecRomaneio(BuscaOfiPecaSolicitadaAtaRomaneio.Empresa,
                            BuscaOfiPecaSolicitadaAtaRomaneio.Revenda,
                            BuscaOfiPecaSolicitadaAtaRomaneio.Romaneio,
                            BuscaOfiPecaSolicitadaAtaRomaneio.Contato,
                            BuscaOfiPecaSolicitadaAtaRomaneio.NroLancamento,
                            BuscaOfiPecaSolicitadaAtaRomaneio.ItemEstoque,
                            BuscaOfiPecaSolicitadaAtaRomaneio.Situacao,
                            numeroRomaneio, transaction);
                    }
                    catch
                    {
                        DbContext.RollbackTransaction();
                        throw new BeltaroException("Erro ao alterar Pec_Romaneio", null, 500);
                    }


                    OfiPecaOSModel ofiPecaOS;

                    // This relies on NroOs having a value on open slip rows. A null throws before
                    // the try block.
                    ofiPecaOS = ofiPecaOSModulo.ObterOfiPecaOS(request.Empresa, request.Revenda, BuscaOfiPecaSolicitadaAtaRomaneio.NroOs.Value, BuscaOfiPecaSolicitadaAtaRomaneio.NroLancamento, transaction); ;

                    try
                    {
                        // The order part gets the slip number as its requisition only when it has
                        // none yet, so a part already linked to an earlier slip keeps that link.
                        if (ofiPecaOS != null && ofiPecaOS.NroRequisicao == null)
                        {
                            ofiPecaOS.NroRequisicao = Convert.ToInt32(BuscaOfiPecaSolicitadaAtaRomaneio.Romaneio);
                            ofiPecaOSModulo.UpdateOfiPecaOS(ofiPecaOS, transaction);
                        }
                    }
                    catch (Exception EApl)
                    {
                        DbContext.RollbackTransaction();

                        throw new BeltaroException("Erro ao atualizar peça na O.S. ITEM [" + ofiPecaOS.ItemEstoquePub + "]", EApl.Message, new System.Diagnostics.StackTrace(true));
                    }
                }
            }
            // The order's change date is updated once, after every slip row has been handled,
            // inside the same transaction.
            funcoesGeraisOficinaModulo.AtualizaDataAlteracaoOS(request.Empresa.ToString(), request.Revenda.ToString(), request.NroOs.ToString(), transaction);
        }

        /// <summary>
        /// This wrapper and the two below follow one pattern. On any exception they roll back the
        /// transaction and throw a BeltaroException that names the item code and carries the inner
        /// message.
        /// </summary>
        private void GravarPecaRequisicao(AlocarDevolverPecasPorOsRequest request, int numeroRomaneio, OfiPecaDisponivelPorOs ofiPecaDisponivel, DbTransaction transaction)
        {
            try
            {
                GravarPeca(request, numeroRomaneio, ofiPecaDisponivel, transaction);
            }
            catch (Exception EApl)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Erro ao atualizar peça na O.S. ITEM [" + ofiPecaDisponivel.ItemEstoquePub + "]", EApl.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Wraps the requested-part update for the allocate path with rollback on failure.
        /// </summary>
        private void AtualizarPecaSolicitadaRequisicao(AlocarDevolverPecasPorOsRequest request, OfiPecaDisponivelPorOs ofiPecaDisponivel, DbTransaction transaction)
        {
            try
            {
                AtualizarPecaSolicitada(request, ofiPecaDisponivel, transaction);
            }
            catch (Exception EApl)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Erro ao atualizar peça solicitada. ITEM [" + ofiPecaDisponivel.ItemEstoquePub + "]", EApl.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Wraps creation of the slip row, which carries the slip number and the contact's print
        /// order, with rollback on failure.
        /// </summary>
        private void CriarRegistroPecRomaneioRequisicao(AlocarDevolverPecasPorOsRequest request, int numeroRomaneio, int ordemImpressao, OfiPecaDisponivelPorOs ofiPecaDisponivel, DbTransaction transaction)
        {
            try
            {
                CriarRegistroPecRomaneio(request, ofiPecaDisponivel, numeroRomaneio, ordemImpressao, transaction);
            }
            catch (Exception EApl)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Erro ao gravar romaneio. ITEM [" + ofiPecaDisponivel.ItemEstoquePub + "]", EApl.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Flags a part whose resale stock row shows a negative budgeted or allocated quantity.
        /// Both checks run, so when both are negative the allocated one is recorded. It never sets
        /// verifMovEstoqueCerto back to true; the caller resets it for each part, while item and
        /// quantity keep the last negative part's values.
        /// </summary>
        private static void TestarQuantidadeFicouNegativa(PecItemRevendaModel pecItemRevendaModel, ref string verifMovItemEstoquePub, ref double verifMovQtd, ref bool verifMovEstoqueCerto, ref string verifMovTipo, OfiPecaDisponivelPorOs ofiPecaDisponivel)
        {
            if (pecItemRevendaModel.QtdOrcada < 0)
            {
                verifMovItemEstoquePub = ofiPecaDisponivel.ItemEstoquePub;
                verifMovQtd = pecItemRevendaModel.QtdOrcada;
                verifMovEstoqueCerto = false;
                verifMovTipo = "Orcada";
            }

            if (pecItemRevendaModel.QtdAlocada < 0)
            {
                verifMovItemEstoquePub = ofiPecaDisponivel.ItemEstoquePub;
                verifMovQtd = pecItemRevendaModel.QtdAlocada;
                verifMovEstoqueCerto = false;
                verifMovTipo = "Alocada";
            }
        }
    }
}
