/*
 * Reads and rewrites rows of OFI_PECA_SOLICITADA, the requested part lines keyed by EMPRESA,
 * REVENDA, CONTATO, NRO_SOLICITACAO and NRO_LANCAMENTO, through the module's shared DbContext.
 * Most methods run one parameterized SQL statement and join the caller's transaction when one is
 * passed. TrocarPecaAtendimento instead opens its own transaction when given none, and commits or
 * rolls it back itself. CancelaPecaSolicGarantiaRenault reads a row before changing it so that
 * funcoesGerais can log the before and after images. Two lookups build part of their SQL from
 * caller input or from an oficina parameter read through ofiParametroModulo.
 */
using MelveLin.DTO.Models.Fabrica;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.IntegracaoContabil;
using MelveLin.Seguranca;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Transactions;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiPecaSolicitadaModulo : BaseModulo
    {
        /// <summary>
        /// Returns one part line with the pricing and discount fields used for a summary.
        /// TipoServico comes from the owning request and Vendedor from the contact's
        /// OFI_ATENDIMENTO row, so a line with no matching request or attendance row produces no
        /// result.
        /// </summary>
        public ResumoPecaSolicitadaModel ObterResumoPecaSolicitada(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction dbTransaction = null)
        {
            #region SQL
            // The inner joins limit the result to lines whose request and attendance rows exist.
            // The coalesce turns a null INDTOT into 1, so a line with INDTOT null comes back with
            // IndTot = 1.
            var sql = @"SELECT OPS.EMPRESA Empresa,
								   OPS.REVENDA Revenda,
								   OPS.CONTATO Contato,								   
								   OPS.NRO_SOLICITACAO NroSolicitacao,
								   OPS.NRO_LANCAMENTO NroLancamento,
								   OPS.KIT Kit,
								   OPS.ITEM_ESTOQUE ItemEstoque,
								   OPS.QUANTIDADE Quantidade,
								   OPS.VAL_DESCONTO ValDesconto,
								   OPS.PER_DESCONTO PerDesconto, 
								   OPS.VAL_UNITARIO ValUnitario,
								   OPS.TIPO_DESCONTO TipoDesconto,
								   OSL.TIPO_SERVICO TipoServico,
								   OAT.VENDEDOR Vendedor,
								   coalesce(OPS.INDTOT, 1) IndTot
							FROM OFI_PECA_SOLICITADA OPS  
							INNER JOIN OFI_SOLICITACAO OSL ON
										(OSL.EMPRESA = OPS.EMPRESA 
										AND OSL.REVENDA = OPS.REVENDA 
										AND OSL.CONTATO = OPS.CONTATO 
										AND OSL.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)  
							INNER JOIN OFI_ATENDIMENTO OAT ON
										(OAT.EMPRESA = OPS.EMPRESA 
										AND OAT.REVENDA = OPS.REVENDA 
										AND OAT.CONTATO = OPS.CONTATO) 
							WHERE OPS.EMPRESA = :empresa 
							  AND OPS.REVENDA = :revenda 
							  AND OPS.CONTATO = :contato 
							  AND OPS.NRO_SOLICITACAO = :nroSolicitacao
							  AND OPS.NRO_LANCAMENTO = :nroLancamento";
            #endregion

            var response = DbContext.Obter<ResumoPecaSolicitadaModel>(sql, new
            {
                empresa,
                revenda,
                contato,
                nroSolicitacao,
                nroLancamento
            }, dbTransaction);

            return response;
        }

        /// <summary>
        /// Looks up a line of the given item stock in situation 4 for the contact and moves it to
        /// situation 3, then logs the change. It takes no transaction parameter, so the select,
        /// update and log are not tied to a caller's transaction.
        /// </summary>
        public void CancelaPecaSolicGarantiaRenault(int empresa, int revenda, long? contato, int itemEstoque)
        {
            #region SQL

            // The filter uses SITUACAO = '4', the same condition the update below uses, so the
            // update only touches rows that this select could have returned.
            var sql = @"SELECT	OPS.EMPRESA Empresa,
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
									OPS.INDTOT IndTot 
								FROM OFI_PECA_SOLICITADA OPS
								WHERE EMPRESA    = :empresa
									  AND REVENDA      = :revenda
									  AND CONTATO      = :contato
									  AND ITEM_ESTOQUE = :itemEstoque
									  AND SITUACAO     = '4'";
            
            #endregion
            OfiPecaSolicitadaModel ofiPecaSolicitada = null;

            // contato is nullable here. It is passed as-is to the :contato parameter in both
            // statements.
            ofiPecaSolicitada = DbContext.Obter<OfiPecaSolicitadaModel>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                itemEstoque = itemEstoque
            });

            // When the lookup yields null, nothing is updated and no log entry is written.
            if (ofiPecaSolicitada != null)
            {
                // The deep copy keeps the state before the change, so the log gets a distinct
                // "before" object after Situacao is modified on the original.
                OfiPecaSolicitadaModel ofiPecaSolicitadaModelAnterior = ofiPecaSolicitada.DeepCopy();

                // The in-memory model is set to match the value the UPDATE below writes, so the
                // "after" image passed to the log reflects the database change.
                ofiPecaSolicitada.Situacao = 3;

                #region SQL
                // The WHERE clause repeats the select's key and situation filter rather than using
                // the line's NRO_SOLICITACAO/NRO_LANCAMENTO. Every matching situation-4 row for
                // that item and contact is moved to '3'.
                sql = @"UPDATE OFI_PECA_SOLICITADA 
									  SET SITUACAO     = '3'
									  WHERE EMPRESA    = :empresa
									  AND REVENDA      = :revenda
									  AND CONTATO      = :contato
									  AND ITEM_ESTOQUE = :itemEstoque
									  AND SITUACAO     = '4'";
                #endregion
                DbContext.Execute(sql, new
                {
                    empresa = empresa,
                    revenda = revenda,
                    contato = contato,
                    itemEstoque = itemEstoque
                });

                // Records an alteration ("A") under the name OFI_PECA_PENDENTE with a key built as
                // empresa-revenda-contato-itemEstoque. For example, 1, 2, 500 and 7788 give
                // "1-2-500-7788".
                funcoesGerais.GravaLogAlteracao(empresa, revenda, "A", "OFI_PECA_PENDENTE", $"{empresa}-{revenda}-{contato}-{itemEstoque}", ofiPecaSolicitadaModelAnterior, ofiPecaSolicitada);
            }
        }
        /// <summary>
        /// Overwrites the unit value, discount value and discount percent of exactly one line,
        /// identified by the full five-column key. The three values are written as given, and
        /// nothing recomputes one from another.
        /// </summary>
        public void AlterarValores(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, decimal vlrUnitario, decimal vlrDesconto, decimal perDesconto, DbTransaction dbTransaction = null)
        {
            #region SQL
            var sql = @"UPDATE OFI_PECA_SOLICITADA 
						   SET VAL_UNITARIO = :vlrUnitario, 
                               VAL_DESCONTO = :vlrDesconto, 
                               PER_DESCONTO = :perDesconto
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao
					       AND NRO_LANCAMENTO = :nroLancamento";
            #endregion

            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                nroSolicitacao,
                nroLancamento,
                vlrUnitario,
                vlrDesconto,
                perDesconto
            }, dbTransaction);
        }

        /// <summary>
        /// Unlike AlterarValores, the filter has no NRO_LANCAMENTO. The same unit value is written
        /// to every line of the request.
        /// </summary>
        public void AlterarValUnitario(int empresa, int revenda, long contato, int nroSolicitacao, decimal vlrUnitario, IDbTransaction dbTransaction = null)
        {
            #region SQL
            var sql = @"UPDATE OFI_PECA_SOLICITADA 
						   SET VAL_UNITARIO = :vlrUnitario
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao";
            #endregion

            this.DbContext.Execute(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                nroSolicitacao = nroSolicitacao,
                vlrUnitario = vlrUnitario
            }, dbTransaction);
        }

        /// <summary>
        /// Deletes every line of the request that belongs to the given kit. Lines with a null KIT
        /// never match KIT = :kit, so they are left alone.
        /// </summary>
        public void ExcluirOfiPecaSolicitadaPorKit(int empresa, int revenda, long contato, int nroSolicitacao, int kit, DbTransaction dbTransaction = null)
        {
            #region SQL
            var sql = @"Delete from OFI_PECA_SOLICITADA 
						 where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato
					       and NRO_SOLICITACAO = :nroSolicitacao
					       and KIT = :kit";
            #endregion
            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                nroSolicitacao,
                kit
            }, dbTransaction);
        }

        /// <summary>
        /// Lists the situation-4 lines for all requests of the contact that owns the given service
        /// order. The order number is mapped to its contact through OFI_ORDEM_SERVICO, and each
        /// line is joined to PEC_ITEM_ESTOQUE for its description.
        /// </summary>
        public List<ObterPecasPendentesResponse> ObterPecasPendentesOS(ObterPecasPendentesRequest request)
        {
            #region SQL
            // These are implicit inner joins. A line whose item has no PEC_ITEM_ESTOQUE row for
            // the same company is dropped, and an unknown order number yields no rows.
            const string sql = @"SELECT OPS.ITEM_ESTOQUE ItemEstoque,
						          PIE.DES_ITEM_ESTOQUE DesItemEstoque, 
						          OPS.QUANTIDADE Quantidade, 
						          OPS.VAL_UNITARIO ValUnitario,
						   	   OPS.SITUACAO Situacao
						   FROM OFI_PECA_SOLICITADA OPS, PEC_ITEM_ESTOQUE PIE, OFI_ORDEM_SERVICO OOS
						   WHERE OOS.EMPRESA = :Empresa
						     AND OOS.REVENDA = :Revenda
						     AND OOS.NRO_OS = :NroOs
						     AND OPS.EMPRESA = OOS.EMPRESA 
						     AND OPS.REVENDA = OOS.REVENDA 
						     AND OPS.CONTATO = OOS.CONTATO 
						     AND OPS.SITUACAO = 4
						     AND PIE.EMPRESA = OPS.EMPRESA 
						     AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE";
            #endregion
            return DbContext.ObterLista<ObterPecasPendentesResponse>(sql, new
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                NroOs = request.NroOs
            });
        }
        /// <summary>
        /// Moves all lines of one request to another contact and request number, keeping
        /// NRO_LANCAMENTO unchanged.
        /// </summary>
        public void TrocarPecaAtendimento(OfiSolicitacaoPadraoModel ofiSolicitacao, long novoContato, int novoNroSolicitacao, DbTransaction dbTransaction)
        {
            // commit marks whether this method owns the transaction. Only the owner commits or
            // rolls back, and a caller's transaction is left for the caller to finish.
            bool commit = false;

            // With no transaction from the caller, a new one is started so that the update is
            // committed or rolled back here.
            if (dbTransaction == null)
            {
                dbTransaction = DbContext.BeginTrasaction();
                commit = true;
            }

            try
            {
                #region SQL
                var sql = @"Update OFI_PECA_SOLICITADA
                                set CONTATO = :novoContato,
                                    NRO_SOLICITACAO = :novoNroSolicitacao
                              where EMPRESA = :empresa
                                and REVENDA = :revenda
                                and CONTATO = :contato
                                and NRO_SOLICITACAO = :nroSolicitacao";
                #endregion

                DbContext.Execute(sql, new
                {
                    empresa = ofiSolicitacao.Empresa,
                    revenda = ofiSolicitacao.Revenda,
                    contato = ofiSolicitacao.Contato,
                    nroSolicitacao = ofiSolicitacao.NroSolicitacao,
                    novoContato = novoContato,
                    novoNroSolicitacao = novoNroSolicitacao
                }, dbTransaction);

                // Reached only when the update did not throw.
                if (commit)
                    DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                // A caller-supplied transaction is not rolled back here. The exception is
                // rethrown, so the caller decides.
                if (commit)
                    DbContext.RollbackTransaction();

                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Returns the full lines of a request whose SITUACAO compares to situacao with the given
        /// operator. The defaults give SITUACAO = 1.
        /// </summary>
        public List<OfiPecaSolicitadaModel> ObterPecaSolicitadaPorSituacao(int empresa, int revenda, long contato, int nroSolicitacao,
                                                                           int situacao = 1, string operador = "=",
                                                                           IDbTransaction dbTransaction = null)
        {
            // The operator text is placed directly into the SQL below. Only these seven comparison
            // symbols are accepted.
            var operadoresPermitidos = new[] { "=", "<>", "!=", "<", ">", "<=", ">=" };
            // The check trims the operator, so " >= " passes and is concatenated with its spaces,
            // which SQL ignores. A null or blank operator skips this check entirely.
            if (!string.IsNullOrWhiteSpace(operador) && !operadoresPermitidos.Contains(operador.Trim()))
                throw new ArgumentException("Operador de comparação inválido.", nameof(operador));

            #region SQL
            var sql = @"SELECT	OPS.EMPRESA Empresa,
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
                         AND OPS.SITUACAO " + operador + " :situacao";
            #endregion

            return DbContext.ObterLista<OfiPecaSolicitadaModel>(sql, new
            {
                empresa = empresa,
                revenda = revenda,
                contato = contato,
                nroSolicitacao = nroSolicitacao,
                situacao = situacao
            }, dbTransaction);
        }

        /// <summary>
        /// Lists the lines of a contact whose request has the given TIPO_SERVICO_OS, together with
        /// the contact's CLIENTE from CAC_CONTATO. The filter can be narrowed to one request and to
        /// lines outside kits.
        /// </summary>
        public List<OfiPecaSolicitadaPorTipoServicoOs> ObterPecaSolicitadaPorTipoServicoOS(int empresa, int revenda, long contato, string tipoServicoOs, int nroSolicitacao = 0, DbTransaction dbTransaction = null)
        {
            // Reads the oficina parameter CONSIDERAR_POLITICA_KITOS within the same transaction.
            // Its value decides whether kit lines are filtered out below.
            var parametroConsPecas = ofiParametroModulo.ObterParametroOficina(empresa, revenda, "CONSIDERAR_POLITICA_KITOS", dbTransaction);

            #region SQL
            var sql = @"Select PS.EMPRESA, PS.REVENDA, PS.CONTATO, PS.NRO_SOLICITACAO NroSolicitacao, PS.NRO_LANCAMENTO NroLancamento, PS.ITEM_ESTOQUE ItemEstoque, CCO.CLIENTE
                           from OFI_PECA_SOLICITADA PS, OFI_SOLICITACAO SOL, CAC_CONTATO CCO
                          where PS.EMPRESA = :empresa
                            and PS.REVENDA = :revenda
                            and PS.CONTATO = :contato
                            and PS.EMPRESA = CCO.EMPRESA
                            and PS.REVENDA = CCO.REVENDA
                            and PS.CONTATO = CCO.CONTATO
                            and SOL.EMPRESA = PS.EMPRESA
                            and SOL.REVENDA = PS.REVENDA
                            and SOL.CONTATO = PS.CONTATO
                            and SOL.NRO_SOLICITACAO = PS.NRO_SOLICITACAO
                            and SOL.TIPO_SERVICO_OS = :tipoServicoOs";

            // A value of 0 (the default) or a negative one adds no request filter, so all requests
            // of the contact with that service type are returned. nroSolicitacao is still sent as
            // a parameter either way.
            if(nroSolicitacao > 0)
            {
                sql = sql + " and SOL.NRO_SOLICITACAO = :nroSolicitacao";
            }
            
            // Only the exact value "S" excludes lines that belong to a kit. Any other value,
            // including a lowercase "s" or null, leaves kit lines in the result.
            if (parametroConsPecas == "S")
                sql = sql + " and PS.KIT is null";

            #endregion

            return DbContext.ObterLista<OfiPecaSolicitadaPorTipoServicoOs>(sql,
                     new
                     {
                         empresa,
                         revenda,
                         contato,
                         tipoServicoOs,
                         nroSolicitacao
                     },
                     dbTransaction);
        }

        /// <summary>
        /// Moves a single line, identified by its current request and line number, to a new request
        /// and line number, and sets its unit value and discount value. PER_DESCONTO and the other
        /// columns keep their stored values.
        /// </summary>
        public void TrocarDeSolicitacao(OfiPecaSolicitadaTrocarModel request, DbTransaction dbTransaction = null)
        {
            var sql = @"Update OFI_PECA_SOLICITADA
                               set NRO_SOLICITACAO = :NroNovaSolicitacao,
                                   NRO_LANCAMENTO  = :NroNovoLancamento,
                                   VAL_UNITARIO = :NovoVlrUnitario,
                                   VAL_DESCONTO = :NovoVlrDesconto
							 where EMPRESA = :Empresa
							   and REVENDA = :Revenda
							   and CONTATO = :Contato
							   and NRO_SOLICITACAO = :NroSolicitacao
                               and NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(sql, new
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                NroSolicitacao = request.NroSolicitacao,
                NroLancamento = request.NroLancamento,
                NroNovaSolicitacao = request.NroNovaSolicitacao,
                NroNovoLancamento = request.NroNovoLancamento,
                NovoVlrUnitario = request.NovoVlrUnitario,
                NovoVlrDesconto = request.NovoVlrDesconto
            }, dbTransaction);
        }

        /// <summary>
        /// Lists every part line of the contact across all its requests, with the item's public
        /// reference and description and the request's service type, ordered by NRO_LANCAMENTO.
        /// </summary>
        public List<ToyPreOSPecaModel> ObterPecasPreOSSelrozo(int pEmpresa, int pRevenda, long pContato, IDbTransaction pTransaction = null)
        {
            // ValorTotal is computed by the database as unit value times quantity, with no
            // discount applied. For example, 2 units at 15.50 give 31.00.
            string pSqlComando = @"
                        Select 
                            PIE.ITEM_ESTOQUE_PUB Referencia, 
                            PIE.DES_ITEM_ESTOQUE Descricao, 
                            SOL.TIPO_SERVICO TipoOS, 
                            OPS.NRO_LANCAMENTO CodItem, 
                            OPS.QUANTIDADE Qtde, 
                            OPS.VAL_UNITARIO ValorUnitario, 
                            (OPS.VAL_UNITARIO * OPS.QUANTIDADE) ValorTotal 
                        from OFI_PECA_SOLICITADA OPS 
                        inner join PEC_ITEM_ESTOQUE PIE on 
                            PIE.EMPRESA = OPS.EMPRESA 
                        and PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE
                        inner join OFI_SOLICITACAO SOL on
	                        SOL.EMPRESA = OPS.EMPRESA
	                    AND SOL.REVENDA = OPS.REVENDA
	                    AND SOL.CONTATO = OPS.CONTATO
                        AND SOL.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO 
                        where OPS.EMPRESA = :Empresa
                        and   OPS.REVENDA = :Revenda
                        and   OPS.CONTATO = :Contato
                        order by OPS.NRO_LANCAMENTO 
                        ";
            return DbContext.ObterLista<ToyPreOSPecaModel>(
                pSqlComando,
                new
                {
                    Empresa = pEmpresa,
                    Revenda = pRevenda,
                    Contato = pContato
                },
                pTransaction
            );
        }

        /// <summary>
        /// Tests whether the request has any line whose SITUACAO compares to pSituacao by the given
        /// operator. Since operador is a char, only single-character operators such as '=', '&lt;'
        /// or '&gt;' can be expressed.
        /// </summary>
        public bool ExisteRegistro(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pSituacao, char operador = '=', IDbTransaction transaction = null)
        {
            // The operator char is interpolated into the filter text, while the other values go
            // through named parameters.
            return base.ExisteRegistro("OFI_PECA_SOLICITADA", $@"EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    and CONTATO = :Contato
                    and NRO_SOLICITACAO = :NroSolicitacao
                    and SITUACAO {operador} :Situacao",
                new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, NroSolicitacao = pNroSolicitacao, Situacao = pSituacao },
                transaction
            );
        }

        /// <summary>
        /// Tests whether the request already has a line for the given item stock. The existence
        /// check itself is done by the base class method from the table name and filter.
        /// </summary>
        public bool ExisteRegistro(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pItemEstoque, IDbTransaction transaction = null)
        {
            return base.ExisteRegistro("OFI_PECA_SOLICITADA", @"EMPRESA = :Empresa
																and REVENDA = :Revenda
																and CONTATO = :Contato
																and NRO_SOLICITACAO = :NroSolicitacao
																and ITEM_ESTOQUE = :ItemEstoque",
                new
                {
                    Empresa = pEmpresa,
                    Revenda = pRevenda,
                    Contato = pContato,
                    NroSolicitacao = pNroSolicitacao,
                    ItemEstoque = pItemEstoque
                },
                transaction);
        }

        /// <summary>
        /// Sets the six *_REFERENCIAL_ARMAZ columns to null on every line of the contact, across
        /// all its requests. No other column is touched.
        /// </summary>
        public void AtualizarReferencial(int empresa, int revenda, long contato, DbTransaction dbTransaction = null)
        {
            var sql = @"Update OFI_PECA_SOLICITADA 
                           set EMPRESA_REFERENCIAL_ARMAZ  = null,
                               REVENDA_REFERENCIAL_ARMAZ = null,
                               NOTA_FISCAL_REFERENCIAL_ARMAZ = null,
                               CONTADOR_REFERENCIAL_ARMAZ  = null,
                               TRANSACAO_REFERENCIAL_ARMAZ = null,
                               SERIE_REFERENCIAL_ARMAZ = null
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and CONTATO = :contato";

            DbContext.Execute(sql,
                 new
                 {
                     empresa,
                     revenda,
                     contato
                 },
                 dbTransaction);
        }

        /// <summary>
        /// Deletes every part line of the contact, across all its requests, in the caller's
        /// transaction when one is given.
        /// </summary>
        public void ExcluirPecaSolicitadaPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            #region SQL
            var sql = @"Delete from OFI_PECA_SOLICITADA 
						 where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato ";
            #endregion
            DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato
            }, dbTransaction);
        }
    }
}
