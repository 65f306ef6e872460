/*
 * Reads and maintains PEC_TRANSF_SIMPLIFICADA rows, each of which links a company's revenda to a
 * transfer revenda along with payment condition, transaction type, ICMS option and payment days.
 * All three read methods add their own WHERE clause to one shared SELECT, and that SELECT uses
 * scalar subqueries to bring along the condition, transaction and revenda descriptions. Insert
 * first uses the revenda-pair lookup to refuse a pair that already exists, then takes a new ID
 * from FuncoesGerais. Delete loads the row by ID and uses its values to count pending transfer
 * orders, removing the row only when that count is zero.
 */
using System.Collections.Generic;
using System.Data.Common;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Geral;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Every query runs through the DbContext given to the base class; the parameterless
    /// constructor passes null to that same constructor.
    /// </summary>
    public class PecTransferenciaSimplificadaModulo : BaseModulo
    {
		/// <summary>
		/// Used only when inserting, to obtain the value for the ID column.
		/// </summary>
		private readonly FuncoesGerais FuncoesGerais = new FuncoesGerais();
		public PecTransferenciaSimplificadaModulo() : this(null) { }

		public PecTransferenciaSimplificadaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// The text ends with the alias "PTS " and a trailing space so callers can append "WHERE
		/// ..." directly. The correlated subqueries depend on that alias, and each one yields null
		/// when no description row matches. The aliases give result columns the names of the
		/// response's properties, with OPCAO_ICMS_RETIDO exposed as IcmsRetido.
		/// </summary>
		private const string GetSelectString = "SELECT ID Id,\n" +
                                                       "EMPRESA Empresa,\n" +
																											 "REVENDA Revenda,\n" +
																											 "ORDEM Ordem,\n" +
                                                       "REVENDA_TRANSF RevendaTransf, \n" +
																											 "CONDICAO_PAGAMENTO CondicaoPagamento,\n" +
                                                       "(SELECT DES_CONDICAO FROM FAT_CONDICAO_PAGAMENTO WHERE EMPRESA = PTS.EMPRESA AND CONDICAO = PTS.CONDICAO_PAGAMENTO ) DesCondicaoPgto,\n" +
                                                       "TIPO_TRANSACAO TipoTransacao, \n" +
																											 "(SELECT DES_TIPO_TRANSACAO FROM FAT_TIPO_TRANSACAO WHERE TIPO_TRANSACAO = PTS.TIPO_TRANSACAO ) DesTipoTransacao,\n" +
																											 "OPCAO_ICMS_RETIDO IcmsRetido,\n" +
                                                       "(SELECT RAZAO_SOCIAL FROM GER_REVENDA WHERE EMPRESA = PTS.EMPRESA AND REVENDA = PTS.REVENDA_TRANSF ) FilialEmpresa,\n" +
                                                       "NRO_DIAS_PAGAMENTO NroDiasPagamento\n" +
                                                       "FROM PEC_TRANSF_SIMPLIFICADA PTS ";

        /// <summary>
        /// Returns every configuration of one company and revenda, or an empty list when none
        /// match.
        /// </summary>
        public List<PecTransferenciaSimplificadaResponse> ObterParamPecTransfSimplificada(int empresa, int revenda)
        {
            string query = GetSelectString;
            query += "WHERE EMPRESA = :empresa\n" +
                     "  AND REVENDA = :revenda";

            return DbContext.ObterLista<PecTransferenciaSimplificadaResponse>(query,
                                                                              new
                                                                              {
                                                                                  empresa,
                                                                                  revenda
                                                                              });
        }

        /// <summary>
        /// Returns a single row by its ID; DeletePecTransfSimplificada uses this to get the company
        /// and revenda values for its pending-order check.
        /// </summary>
        public PecTransferenciaSimplificadaResponse ObterParamPecTransfSimplificadaPorId(int id)
        {
            string query = GetSelectString;
            query += "WHERE Id = :id ";

            return DbContext.Obter<PecTransferenciaSimplificadaResponse>(query,
                                                                         new
                                                                         {
                                                                             id
                                                                         });
        }

				/// <summary>
				/// The argument names are mapped crosswise in the filter: revendaPedido is matched
				/// against REVENDA and revenda against REVENDA_TRANSF. The optional transaction
				/// lets the lookup run inside a caller's unit of work.
				/// </summary>
				public PecTransferenciaSimplificadaResponse ObterParamPecTransfSimplificadaRevenda(
                                                               int empresa, 
                                                               int revenda, 
                                                               int revendaPedido,
                                                               DbTransaction transaction = null)
				{
						string query = GetSelectString;
						query += "WHERE EMPRESA = :empresa\n" +
										 "  AND REVENDA = :revendaPedido\n" +
										 "  and REVENDA_TRANSF = :revenda ";

						return DbContext.Obter<PecTransferenciaSimplificadaResponse>(query,
																												new
																										{
																														empresa,
																														revenda,
																														revendaPedido
																										},
                                                    transaction);
				}

				public void PostPecTransSimplificada(PecTransferenciaSimplificadaRequest request)
        {
						// Passing (Empresa, RevendaTransf, Revenda) means REVENDA is matched to
						// request.Revenda and REVENDA_TRANSF to request.RevendaTransf. For
						// example, Revenda 3 with RevendaTransf 7 is rejected when a row 3→7
						// already exists, while 7→3 is still accepted.
						if (ObterParamPecTransfSimplificadaRevenda(request.Empresa, request.RevendaTransf, request.Revenda) != null)
						{
								throw new BeltaroParametrosRequestInvalidos("Revenda já cadastrada.");
						}

                    string query = "insert into PEC_TRANSF_SIMPLIFICADA (ID,\n" +
                                                                         "EMPRESA,\n" +
                                                                         "REVENDA,\n" +
                                                                         "ORDEM,\n" +
                                                                         "REVENDA_TRANSF,\n" +
                                                                         "CONDICAO_PAGAMENTO,\n" +
                                                                         "TIPO_TRANSACAO,\n" +
                                                                         "OPCAO_ICMS_RETIDO,\n" +
                                                                         "NRO_DIAS_PAGAMENTO)\n" +
                                                                 "values (:Id,\n" +
                                                                        ":Empresa,\n" +
                                                                        ":Revenda,\n" +
                                                                        ":Ordem,\n" +
                                                                        ":RevendaTransf,\n" +
                                                                        ":CondicaoPagamento,\n" +
                                                                        ":TipoTransacao,\n" +
                                                                        ":IcmsRetido,\n" +
                                                                        ":NroDiasPagamento)";
            // The ID is written into the request immediately before the insert, because the
            // request object itself supplies every bind value, :Id included.
            request.Id = FuncoesGerais.BuscaProximoNumero(1, 1, "PEC_TRANSF_SIMPLIFICADA", "ID", 1, "", 0);
            DbContext.Execute(query, request);
				}

				public void PutPecTransSimplificada(PecTransferenciaSimplificadaRequest request)
				{
						// The row is located by ID, company and revenda together, and the SET list
						// leaves EMPRESA and REVENDA out, so an edit cannot move a row to another
						// company or revenda.
						string query = "UPDATE PEC_TRANSF_SIMPLIFICADA\n" +
														" SET ORDEM = :Ordem,\n" +
                            "REVENDA_TRANSF = :RevendaTransf,\n" +
                            "CONDICAO_PAGAMENTO = :CondicaoPagamento,\n" +
                            "TIPO_TRANSACAO = :TipoTransacao,\n" +
                            "OPCAO_ICMS_RETIDO = :IcmsRetido,\n" +
                            "NRO_DIAS_PAGAMENTO = :NroDiasPagamento\n" +
                            " WHERE ID = :Id\n" +
                            "   AND EMPRESA = :Empresa\n" +
                            "   AND REVENDA = :Revenda";
						DbContext.Execute(query, request);
        }

        public void DeletePecTransfSimplificada(int id)
        {
					// The loaded response object is used as the parameter source for the next
					// query, which binds its Empresa, Revenda and RevendaTransf properties.
					var transfSimplificada = ObterParamPecTransfSimplificadaPorId(id);
          string queryVerifica =
					@" select count(0) QtdRegistros
                           from PEC_PEDIDO_TRANSF_SIMPLIFICADA PPTS
                          Where PPTS.EMPRESA = :Empresa
                            and PPTS.REVENDA = :Revenda
                            and PPTS.REVENDA_TRANSF = :RevendaTransf
                            and PPTS.STATUS = '0'";

          // Counts the transfer orders with STATUS '0' that use the same revenda pair; only these
          // block removal.
          int qtdRegistros = DbContext.ObterScalar<int>(queryVerifica, transfSimplificada);
					// With 2 such orders the message reports "[2]", and the configuration row
					// stays untouched.
					if(qtdRegistros > 0) {
						throw new BeltaroParametrosRequestInvalidos($"Não é possível remover a configuração, existem [{qtdRegistros}] pedidos pendentes para a revenda configurada.");
					}

					DbContext.Execute("delete from PEC_TRANSF_SIMPLIFICADA where ID = :id ", new {id});
        }
    }
}
