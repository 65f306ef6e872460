/*
 * Reads and maintains requested-part rows in OFI_PECA_SOLICITADA and links them to a quote through
 * OFI_SOLICITACAO, which carries NRO_ORCAMENTO. The quote queries join each part row to its
 * solicitation on EMPRESA, REVENDA, CONTATO and NRO_SOLICITACAO. They then filter on the quote
 * number. Single rows are addressed by that same four-part key plus NRO_LANCAMENTO. Every method
 * except RetornaValorUnitarioPecas takes an optional IDbTransaction and passes it to DbContext, so
 * a caller can run a next-number lookup, an insert and later updates or deletes in one unit of
 * work. The SQL uses colon-prefixed named parameters.
 */
using Dapper;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Oficina;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiPecaSolicitadaModulo : BaseModulo
    {
        /// <summary>
        /// Returns the quote's part lines joined to stock-item data, leaving out solicitations
        /// whose OS.SITUACAO is 8. An extra filter on the part-line situation is added only when
        /// both operacao and situacao are given.
        /// </summary>
        public List<PecaSolicitacaoOrcamentoModel> ListaPecaSolicitadaOrcamento(int empresa, int revenda, long contato, long nroOrcamento, char? operacao = null, int? situacao = null, IDbTransaction dbTransaction = null)
        {
            // Both values are placed straight into the SQL text rather than bound. For example,
            // operacao '>' and situacao 3 give " AND OPS.SITUACAO > 3 ". If either value is null,
            // the string is empty and every part-line situation is returned.
            string strOperacao = operacao.HasValue && situacao.HasValue ? $" AND OPS.SITUACAO {operacao} {situacao} " : "";

            string sql = $@" SELECT OPS.EMPRESA Empresa,
                                OPS.REVENDA Revenda,
                                OPS.CONTATO Contato,
                                OPS.NRO_SOLICITACAO NroSolicitacao,
                                OPS.QUANTIDADE Quantidade,
                                OS.NRO_ORCAMENTO NroOrcamento,
                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                PIE.ITEM_ESTOQUE ItemEstoque,
                                OPS.SITUACAO Situacao
                        FROM OFI_PECA_SOLICITADA OPS
                        INNER JOIN OFI_SOLICITACAO OS ON (OS.EMPRESA = OPS.EMPRESA 
							                        AND OS.REVENDA = OPS.REVENDA 
							                        AND OS.CONTATO = OPS.CONTATO 
							                        AND OS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA 
								                        AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                        WHERE OPS.EMPRESA = :empresa
					      AND OPS.REVENDA = :revenda
					      AND OPS.CONTATO = :contato
					      AND OS.NRO_ORCAMENTO = :nroOrcamento 
                          AND OS.SITUACAO <> 8
                          {strOperacao} ";

            // Only the four fixed filters are sent as parameters, because the optional situation
            // filter is already part of the SQL text.
            return DbContext.ObterLista<PecaSolicitacaoOrcamentoModel>(sql, new { empresa, revenda, contato, nroOrcamento }, dbTransaction);
        }

        /// <summary>
        /// Changes only SITUACAO on the single part line identified by the full five-part key. If
        /// no row has that key, nothing changes.
        /// </summary>
        public void AtualizaSituacaoOrcamento(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, int situacao, IDbTransaction dbTransaction = null)
        {
            string sql = $@"UPDATE OFI_PECA_SOLICITADA 
						   SET SITUACAO = :situacao
						 WHERE EMPRESA = :empresa
					       AND REVENDA = :revenda
					       AND CONTATO = :contato
					       AND NRO_SOLICITACAO = :nroSolicitacao
					       AND NRO_LANCAMENTO = :nroLancamento";

            DbContext.Execute(sql, new { empresa, revenda, contato, nroSolicitacao, nroLancamento, situacao }, dbTransaction);
        }

        /// <summary>
        /// Uses the same projection as ListaPecaSolicitadaOrcamento but keeps only part lines in
        /// situation 2 or 4. It does not filter on the solicitation's own situation. The result is
        /// read as a single model through Obter.
        /// </summary>
        public PecaSolicitacaoOrcamentoModel PecaSolicitadaOrcamento(int empresa, int revenda, long contato, long nroOrcamento, IDbTransaction dbTransaction = null)
        {
            string sql = $@" SELECT OPS.EMPRESA Empresa,
                                OPS.REVENDA Revenda,
                                OPS.CONTATO Contato,
                                OPS.NRO_SOLICITACAO NroSolicitacao,
                                OPS.QUANTIDADE Quantidade,
                                OS.NRO_ORCAMENTO NroOrcamento,
                                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                PIE.ITEM_ESTOQUE ItemEstoque,
                                OPS.SITUACAO Situacao
                        FROM OFI_PECA_SOLICITADA OPS
                        INNER JOIN OFI_SOLICITACAO OS ON (OS.EMPRESA = OPS.EMPRESA 
							                        AND OS.REVENDA = OPS.REVENDA 
							                        AND OS.CONTATO = OPS.CONTATO 
							                        AND OS.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA 
								                        AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                        WHERE OPS.EMPRESA = :empresa
					      AND OPS.REVENDA = :revenda
					      AND OPS.CONTATO = :contato
					      AND OS.NRO_ORCAMENTO = :nroOrcamento 
                          AND OPS.SITUACAO IN (2, 4) ";

            return DbContext.Obter<PecaSolicitacaoOrcamentoModel>(sql, new { empresa, revenda, contato, nroOrcamento }, dbTransaction);
        }

        /// <summary>
        /// Returns the full pricing and allocation columns of every part line on the quote,
        /// whatever its situation, with no stock-item join. ITEM_ESTOQUE is left unqualified in the
        /// select list.
        /// </summary>
        public List<DadosOfiPecaSolicitadaModel> ListaDadosPecaSolicitadaOrcamento(int empresa, int revenda, long contato, long nroOrcamento, IDbTransaction dbTransaction = null)
        {
            string sql = $@" SELECT PS.EMPRESA Empresa,
		                        PS.REVENDA Revenda,
		                        PS.CONTATO Contato,
		                        SL.NRO_ORCAMENTO NroOrcamento,
		                        PS.NRO_SOLICITACAO NroSolicitacao,
		                        PS.NRO_LANCAMENTO NroLancamento,
		                        PS.MOTIVO_CANCELAMENTO MotivoCancelamento,
		                        PS.REVENDA_ESTOQUE RevendaEstoque,
		                        PS.ROMANEIO Romaneio,
		                        PS.SITUACAO Situacao,
		                        PS.KIT Kit,
                                ITEM_ESTOQUE ItemEstoque,
		                        PS.QUANTIDADE Quantidade,
		                        PS.QTD_ALOCADA QtdAlocada,
		                        PS.VAL_UNITARIO ValUnitario,
		                        PS.VAL_DESCONTO ValDesconto,
		                        PS.PER_DESCONTO PerDesconto,
		                        PS.VAL_AJUSTADO ValAjustado,
		                        PS.TIPO_DESCONTO TipoDesconto,
		                        PS.DTA_SOLICITACAO DtaSolicitacao
                        FROM OFI_PECA_SOLICITADA PS 
                        INNER JOIN OFI_SOLICITACAO SL ON (SL.EMPRESA = PS.EMPRESA 
							                            AND SL.REVENDA = PS.REVENDA 
							                            AND SL.CONTATO = PS.CONTATO 
							                            AND SL.NRO_SOLICITACAO = PS.NRO_SOLICITACAO) 
                        WHERE SL.EMPRESA = :empresa
                          AND SL.REVENDA = :revenda
                          AND SL.CONTATO = :contato
                          AND SL.NRO_ORCAMENTO = :nroOrcamento ";

            return DbContext.ObterLista<DadosOfiPecaSolicitadaModel>(sql, new { empresa, revenda, contato, nroOrcamento }, dbTransaction);
        }
        /// <summary>
        /// Computes the next NRO_LANCAMENTO as the highest existing value plus one, so gaps are not
        /// reused. For example, existing launches 1, 2 and 5 give 6. When no row matches, MAX
        /// yields NULL in SQL, so the expression is NULL as well.
        /// </summary>
        public int SelecionaNroLancamentoMaisUm(int empresa, int revenda, long contato, int nroSolicitacao, IDbTransaction transaction = null)
        {
            return DbContext.ObterScalar<int>(@"Select MAX(NRO_LANCAMENTO) +1
												   from OFI_PECA_SOLICITADA
												  where EMPRESA = :empresa
													and REVENDA = :revenda
													and CONTATO = :contato
													and NRO_SOLICITACAO = :nroSolicitacao",
										new { empresa, revenda, contato, nroSolicitacao },
										transaction
			);
        }
        /// <summary>
        /// Inserts a new line under an existing solicitation, with only the key columns, QUANTIDADE
        /// and QTD_ALOCADA set. The request's NroLancamento must not already exist for that
        /// solicitation; SelecionaNroLancamentoMaisUm supplies the next free value.
        /// </summary>
        public void InsereQtdDiferencaAlocada(InsereQtdDiferencaAlocada request, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"insert into OFI_PECA_SOLICITADA
										(EMPRESA, REVENDA, CONTATO, NRO_SOLICITACAO, NRO_LANCAMENTO, QUANTIDADE, QTD_ALOCADA)
								 values (:Empresa, :Revenda, :Contato, :NroSolicitacao, :NroLancamento, :Quantidade, :QtdAlocada)",
								request,
								transaction);
        }
        /// <summary>
        /// Overwrites SITUACAO, QTD_ALOCADA and QUANTIDADE together on one line matched by the
        /// five-part key. The parameter values come from the request's properties of the same
        /// names.
        /// </summary>
        public void AtualizaQuantidades(AtualizaQuantidadesRequest request, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"update OFI_PECA_SOLICITADA set SITUACAO = :Situacao,
																QTD_ALOCADA = :QtdAlocada,
																QUANTIDADE = :Quantidade
														  where EMPRESA = :Empresa
															and REVENDA = :Revenda
															and CONTATO = :Contato
															and NRO_SOLICITACAO = :NroSolicitacao
															and NRO_LANCAMENTO = :NroLancamento",
									request,
									transaction
			);
        }
        /// <summary>
        /// Deletes exactly one part line by its five-part key. Only the key columns are used as
        /// parameters.
        /// </summary>
        public void ExcluiRegistroOfiPecaSolicitada(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
        {
            var sql = $@"DELETE FROM OFI_PECA_SOLICITADA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato
					AND NRO_SOLICITACAO = :NroSolicitacao
					AND NRO_LANCAMENTO = :NroLancamento";

            // The model's key properties supply the named parameters; the SQL refers to no other
            // property.
            DbContext.Execute(sql, new OfiPecaSolicitadaModel()
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato,
                NroSolicitacao = nroSolicitacao,
                NroLancamento = nroLancamento
            }, transaction);
        }
        /// <summary>
        /// Despite the alias, each element is a line total, QUANTIDADE times VAL_UNITARIO, for
        /// every line of the contact in situation 9. For example, 3 × 12.50 gives 37.50. The list
        /// is typed decimal? so that a null from SQL arithmetic, such as a null unit price, can be
        /// returned as null.
        /// </summary>
        public List<decimal?> RetornaValorUnitarioPecas(int empresa, int revenda, long contato)
        {
            var sql = $@" select (QUANTIDADE * VAL_UNITARIO )  ValUnitario
                       from OFI_PECA_SOLICITADA
                      where EMPRESA  = :empresa
                        and REVENDA  = :revenda                           
                        and CONTATO  = :contato
                        and SITUACAO = 9 ";

            return DbContext.ObterListaScalar<decimal?>(sql, new { empresa, revenda, contato });
        }
    }
}
