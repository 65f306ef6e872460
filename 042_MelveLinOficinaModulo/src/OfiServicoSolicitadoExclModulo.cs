/*
 * Manages OFI_SERVICO_SOLICITADO_EXCL, which holds copies of requested-service rows from
 * OFI_SERVICO_SOLICITADO, looked up by company, branch, contact, solicitation number and entry
 * number. Rows are added in two ways. Insere reads one requested service through
 * OfiServicoSolicitadoModulo and inserts that object. InsereServicoExcluido copies the matching
 * rows directly in one INSERT ... SELECT. The other methods check whether a row exists, list a
 * solicitation's rows (optionally joined with the service catalog), mark a row as used and delete
 * all rows of a contact. No method opens, commits or rolls back a transaction; those that accept
 * one pass it through, and the caller decides when the work is committed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
	public class OfiServicoSolicitadoExclModulo : BaseModulo
	{
		public OfiServicoSolicitadoExclModulo() : this(null)
		{
		}
		
		public OfiServicoSolicitadoExclModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		#region [Métodos]

		/// <summary>
		/// Copies one requested service into the table: it looks the service up with the same five
		/// values and inserts the returned object. pContato is narrowed with Convert.ToInt32 before
		/// any SQL runs, and that call throws OverflowException for a contact above int.MaxValue.
		/// The lookup and the insert both receive dbTransaction, so both run under the caller's
		/// transaction when one is given.
		/// </summary>
		public void Insere(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pNroLancamento, IDbTransaction dbTransaction = null)
		{
			// The placeholders bind by name to the object returned by the lookup. That model's
			// property names (Empresa, Revenda, Contato, NroSolicitacao, NroLancamento, Servico,
			// Descricao, Quantidade, ValUnitario, ValDesconto, PerDesconto) must match them.
			string cmdText = @"Insert into OFI_SERVICO_SOLICITADO_EXCL (
										EMPRESA,
										REVENDA,
										CONTATO,
										NRO_SOLICITACAO,
										NRO_LANCAMENTO,
										SERVICO,
										DESCRICAO,
										QUANTIDADE,
										VAL_UNITARIO,
										VAL_DESCONTO,
										PER_DESCONTO)
									   Values (
										:Empresa,
										:Revenda,
										:Contato,
										:NroSolicitacao,
										:NroLancamento,
										:Servico,
										:Descricao,
										:Quantidade,
										:ValUnitario,
										:ValDesconto,
										:PerDesconto)";

			// The helper module is built on this module's DbContext, so the lookup and the insert
			// go through the same context.
			var solicitacaoServicoModulo = new OfiServicoSolicitadoModulo(DbContext);

			var servico = solicitacaoServicoModulo.ObterOfiServicoSolicitadoPorNroSolicitacaoESituacao(pEmpresa, pRevenda, Convert.ToInt32(pContato), pNroSolicitacao, pNroLancamento, dbTransaction);

			DbContext.Execute(cmdText, servico, dbTransaction);
		}

		/// <summary>
		/// Returns true when a matching row exists. ExecuteScalar gives the first row's EMPRESA, or
		/// null when there is no row, and the lifted comparison null &gt; 0 is false. A matching
		/// row whose EMPRESA is 0 or negative also gives false. The method takes no transaction and
		/// passes none.
		/// </summary>
		public bool ExisteServicoSolicitadoExcl(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento)
		{
			string cmdText = @"select EMPRESA                     
                                                 from OFI_SERVICO_SOLICITADO_EXCL 
                                                where EMPRESA         = :empresa
                                                  and REVENDA         = :revenda
                                                  and CONTATO         = :contato
                                                  and NRO_SOLICITACAO = :nroSolicitacao
                                                  and NRO_LANCAMENTO  = :nroLancamento ";

			return DbContext.ExecuteScalar<int?>(cmdText, new { empresa, revenda, contato, nroSolicitacao, nroLancamento}) > 0;
		}

        /// <summary>
        /// Copies every OFI_SERVICO_SOLICITADO row that matches the request's company, branch,
        /// contact, solicitation and entry numbers, in one statement. There is no lookup step and
        /// no int conversion of the contact. If no source row matches, nothing is inserted.
        /// </summary>
        public void InsereServicoExcluido(GravarItensRejeitadosRequest request, IDbTransaction transaction = null)
        {
            string cmdText = @"insert into OFI_SERVICO_SOLICITADO_EXCL (EMPRESA,
                                                                    REVENDA,
                                                                    CONTATO,
                                                                    NRO_SOLICITACAO,
                                                                    NRO_LANCAMENTO,
                                                                    SERVICO,
                                                                    DESCRICAO,
                                                                    QUANTIDADE,
                                                                    VAL_UNITARIO,
                                                                    VAL_DESCONTO,
                                                                    PER_DESCONTO)
                                  select OPS.EMPRESA,
                                         OPS.REVENDA,
                                         OPS.CONTATO,
                                         OPS.NRO_SOLICITACAO,
                                         OPS.NRO_LANCAMENTO,
                                         OPS.SERVICO,
                                         OPS.DESCRICAO,
                                         OPS.QUANTIDADE,
                                         OPS.VAL_UNITARIO,
                                         OPS.VAL_DESCONTO,
                                         OPS.PER_DESCONTO
                                  from OFI_SERVICO_SOLICITADO OPS
                                  where OPS.EMPRESA = :empresa 
                                    and OPS.REVENDA = :revenda 
                                    and OPS.CONTATO = :contato 
                                    and OPS.NRO_SOLICITACAO = :nroSolicitacao 
                                    and OPS.NRO_LANCAMENTO = :nroLancamento";

            // All parameter values come from request.Servico. The lowercase placeholders bind to
            // the anonymous object's member names.
            DbContext.Execute(cmdText, new { empresa = request.Servico.Empresa, revenda = request.Servico.Revenda, contato = request.Servico.Contato, nroSolicitacao = request.Servico.NroSolicitacao, nroLancamento = request.Servico.NroLancamento}, transaction);
		}

		/// <summary>
		/// Unlike the existence check, this query does not filter on NRO_LANCAMENTO, so every entry
		/// number for that contact and solicitation is returned. The rows are typed as
		/// OfiServicoSolicitadoModel because the columns match those copied from the source table.
		/// </summary>
		public List<OfiServicoSolicitadoModel> ObterLista(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, IDbTransaction transaction = null)
		{
			string cmdText = @"Select	EMPRESA Empresa,
										REVENDA Revenda,
										CONTATO Contato,
										NRO_SOLICITACAO NroSolicitacao,
										NRO_LANCAMENTO NroLancamento,
										SERVICO Servico,
										DESCRICAO Descricao,
										QUANTIDADE Quantidade,
										VAL_UNITARIO ValUnitario,
										VAL_DESCONTO ValDesconto,
										PER_DESCONTO PerDesconto
							From OFI_SERVICO_SOLICITADO_EXCL
							Where EMPRESA = :Empresa
								and REVENDA = :Revenda
								and CONTATO = :Contato
								and NRO_SOLICITACAO = :NroSolicitacao";

			return DbContext.ObterLista<OfiServicoSolicitadoModel>(cmdText, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, NroSolicitacao = pNroSolicitacao }, transaction);
        }

		/// <summary>
		/// Uses the same filter as ObterLista and adds the labor code and service model from
		/// OFI_SERVICO. The inner join on company and service drops any row whose service has no
		/// catalog entry for that company, so this list can be shorter than ObterLista's.
		/// </summary>
		public List<OfiServicoSolicitadoExclDadosModel> ObterListaDados(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, IDbTransaction transaction = null)
		{
			string cmdText = @"Select	OSSE.EMPRESA Empresa,
										OSSE.REVENDA Revenda,
										OSSE.CONTATO Contato,
										OSSE.NRO_SOLICITACAO NroSolicitacao,
										OSSE.NRO_LANCAMENTO NroLancamento,
										OSSE.SERVICO Servico,
										OSSE.DESCRICAO Descricao,
										OSSE.QUANTIDADE Quantidade,
										OSSE.VAL_UNITARIO ValUnitario,
										OSSE.VAL_DESCONTO ValDesconto,
										OSSE.PER_DESCONTO PerDesconto,
										OS.MAODEOBRA MaoDeObra,
										OS.MODELO_SERVICO ModeloServico
							From OFI_SERVICO_SOLICITADO_EXCL OSSE
								inner join OFI_SERVICO OS on
										(OSSE.EMPRESA = OS.EMPRESA and OSSE.SERVICO = OS.SERVICO)
							Where OSSE.EMPRESA = :Empresa
								and OSSE.REVENDA = :Revenda
								and OSSE.CONTATO = :Contato
								and OSSE.NRO_SOLICITACAO = :NroSolicitacao";

			return DbContext.ObterLista<OfiServicoSolicitadoExclDadosModel>(cmdText, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato, NroSolicitacao = pNroSolicitacao }, transaction);
		}
		
		/// <summary>
		/// Removes all rows of a contact across every solicitation and entry number of the given
		/// company and branch.
		/// </summary>
		public void ExcluirServicoSolicitadoExclPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
		{
			string cmdText = @"Delete from OFI_SERVICO_SOLICITADO_EXCL 
						 where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato ";

			DbContext.Execute(cmdText, new { empresa, revenda, contato}, dbTransaction);
		}

    	/// <summary>
    	/// Sets UTILIZADO = 'S' on the row that matches all five values, and keeps the row in the
    	/// table. None of the reads in this module filter on UTILIZADO or return it. If no row
    	/// matches, nothing changes.
    	/// </summary>
    	public void UpdateServicoVWP250(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
    	{			
			DbContext.Execute(@"UPDATE OFI_SERVICO_SOLICITADO_EXCL SET UTILIZADO = 'S'
								    where EMPRESA = :empresa
								      and REVENDA = :revenda
									  and CONTATO = :contato
									  and NRO_SOLICITACAO = :nroSolicitacao
									  and NRO_LANCAMENTO = :nroLancamento", 
			    new { empresa, revenda, contato, nroSolicitacao, nroLancamento}, transaction);
		}

		#endregion
	}
}
