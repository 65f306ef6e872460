/*
 * Reads and writes rows of OFI_SERVICO_ORCAMENTO through the inherited DbContext, using ":name"
 * SQL parameters filled from model properties or anonymous objects with the same names. A row is
 * found by empresa, revenda, contato, solicitação and lançamento, and some lookups also use
 * NRO_ORCAMENTO. Insere can write a row whose NRO_ORCAMENTO is -1, copying the other values from
 * the matching solicited-service record. AlteraNroOrcamento then replaces every -1 for that
 * contato with the number stored in OFI_SOLICITACAO, so the two calls must happen in that order.
 * The remaining methods total, list, check, create, update and delete rows.
 */
using MelveLin.DTO;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.Infra.Modulos;
using Dapper;
using MelveLin.Infra.Interfaces;
using System.Data.Common;

namespace MelveLin.Oficina.Modulo
{
    public class OfiServicoOrcamentoModulo : BaseModulo
	{
		/// <summary>
		/// Each column alias matches a property name of the result model, which is how the columns
		/// are mapped to it. Callers append their own where clause, as ObterOfiServicoOrcamento
		/// does.
		/// </summary>
		public const string SELECT_OFI_SERVICO_ORCAMENTO = @" Select EMPRESA Empresa,
																		 REVENDA Revenda,
																		 CONTATO Contato,
																		 NRO_ORCAMENTO NroOrcamento,
																		 NRO_SOLICITACAO NroSolicitacao,
																		 NRO_LANCAMENTO NroLancamento,
																		 SITUACAO Situacao,
																		 ESPECIALIDADE Especialidade,
																		 MECANICO Mecanico,
																		 KIT Kit,
																		 SERVICO Servico,
																		 QUANTIDADE Quantidade,
																		 VAL_UNITARIO ValUnitario,
																		 VAL_DESCONTO ValDesconto,
																		 PER_DESCONTO PerDesconto,
																		 VAL_AJUSTADO ValAjustado,
																		 TIPO_DESCONTO TipoDesconto,
																		 AGENDADO Agendado,
																		 DESCRICAO Descricao
																    from OFI_SERVICO_ORCAMENTO ";

        public OfiServicoOrcamentoModulo() : base()
        { }

        public OfiServicoOrcamentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        { }

		/// <summary>
		/// Adds up quantity × unit price minus discount over the rows of the given budgets that
		/// have a positive quantity. A null discount counts as 0. Example: rows 2×50 with discount
		/// 10, and 1×30 with no discount, give (100−10)+(30−0) = 120. When no row matches, SQL SUM
		/// returns NULL, so the result is null.
		/// </summary>
		public decimal? ValorTotalServicosOrcamento(int Empresa, int Revenda, string NumerosOrcamento, System.Data.Common.DbTransaction transaction = null)
		{
			// Keeps only the entries that parse as whole numbers, so the SQL gets digits and
			// commas only. Example: "12, x,34" becomes "12,34". With null, empty or no valid entry
			// the list is empty and the method returns null without querying.
			var numeros = string.Join(",", (NumerosOrcamento ?? string.Empty)
				.Split(',')
				.Select(n => long.TryParse(n.Trim(), out var numero) ? (long?)numero : null)
				.Where(n => n.HasValue)
				.Select(n => n.Value));
			if (numeros.Length == 0)
				return null;
			// The budget numbers go straight into the IN list because their count varies. This is
			// only possible because the filtering above leaves nothing but digits, minus signs and
			// commas.
			var select = @"select SUM((OSO.QUANTIDADE * OSO.VAL_UNITARIO) - COALESCE(OSO.VAL_DESCONTO,0)) VALOR
                           from OFI_SERVICO_ORCAMENTO OSO
                          where OSO.EMPRESA = :Empresa
                            and OSO.REVENDA = :Revenda
                            and OSO.NRO_ORCAMENTO in (" + numeros + @")
                            and OSO.QUANTIDADE > 0";
			return DbContext.ExecuteScalar<decimal?>(select, new { Empresa, Revenda }, transaction);
		}


		/// <summary>
		/// Overwrites every non-key column from registro except NRO_ORCAMENTO. The where clause
		/// does not include the budget number, so all rows with the same contato, solicitação and
		/// lançamento are updated, whichever budget they belong to.
		/// </summary>
		public void AtualizaOfiServicoOrcamento(OfiServicoSolicitadoModel registro, IDbTransaction transaction = null)
		{
			var select = @"UPDATE OFI_SERVICO_ORCAMENTO SET 
							   SITUACAO = :Situacao,
							   ESPECIALIDADE = :Especialidade,
							   MECANICO = :Mecanico,
							   KIT = :Kit,
							   SERVICO = :Servico,
							   QUANTIDADE = :Quantidade,
							   VAL_UNITARIO = :ValUnitario,
							   VAL_DESCONTO = :ValDesconto,
							   PER_DESCONTO = :PerDesconto,
							   VAL_AJUSTADO = :ValAjustado,
							   TIPO_DESCONTO = :TipoDesconto,
							   AGENDADO = :Agendado,
							   DESCRICAO = :Descricao
					     WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao
					       AND NRO_LANCAMENTO = :NroLancamento";

			DbContext.Execute(select, registro, transaction, true);
		}
		
        /// <summary>
        /// Uses the same five-column key as the update, so every row for that lançamento is
        /// removed, across all budget numbers.
        /// </summary>
        public void DeletaOfiServicoOrcamento(OfiServicoSolicitadoModel registro, DbTransaction transaction = null)
        {
            var query = @"DELETE FROM OFI_SERVICO_ORCAMENTO
					     WHERE EMPRESA = :Empresa
					       AND REVENDA = :Revenda
					       AND CONTATO = :Contato
					       AND NRO_SOLICITACAO = :NroSolicitacao
					       AND NRO_LANCAMENTO = :NroLancamento";

            DbContext.Execute(query, registro, transaction, true);
        }

        /// <summary>
        /// Removes all service-budget rows of the contato within the empresa and revenda, whatever
        /// their solicitação or budget.
        /// </summary>
        public void ExcluirServicoOrcamentoPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            var select = @"Delete from OFI_SERVICO_ORCAMENTO 
						 where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato ";
            DbContext.Execute(select, new { empresa, revenda, contato }, dbTransaction, true);
        }

        /// <summary>
        /// The budget number is placed into the SQL as a literal; every other value is bound from
        /// the solicited-service record. With the default -1, the row waits as a placeholder until
        /// AlteraNroOrcamento fills in the real number.
        /// </summary>
        public void Insere(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pNroLancamento, int pNroOrcamento = -1, IDbTransaction transaction = null)
        {
            var query = $@"Insert into OFI_SERVICO_ORCAMENTO (
									EMPRESA,
									REVENDA,
									CONTATO,
									NRO_ORCAMENTO,
									NRO_SOLICITACAO,
									NRO_LANCAMENTO,
									SITUACAO,
									ESPECIALIDADE,
									MECANICO,
									KIT,
									SERVICO,
									QUANTIDADE,
									VAL_UNITARIO,
									VAL_DESCONTO,
									PER_DESCONTO,
									VAL_AJUSTADO,
									TIPO_DESCONTO,
									AGENDADO,
									DESCRICAO)
								   Values (
									:Empresa,
									:Revenda,
									:Contato,
									{pNroOrcamento},
									:NroSolicitacao,
									:NroLancamento,
									:Situacao,
									:Especialidade,
									:Mecanico,
									:Kit,
									:Servico,
									:Quantidade,
									:ValUnitario,
									:ValDesconto,
									:PerDesconto,
									:ValAjustado,
									:TipoDesconto,
									:Agendado,
									:Descricao)";

            // Convert.ToInt32 throws OverflowException if contato is outside the int range. The
            // fetched record supplies all the ":name" values, so its property names must match the
            // parameters in the insert.
            var registro = new OfiServicoSolicitadoModulo().ObterOfiServicoSolicitadoPorNroSolicitacaoESituacao(pEmpresa, pRevenda, Convert.ToInt32(pContato), pNroSolicitacao, pNroLancamento);

            var res = DbContext.Execute(query, registro, transaction, true);

        }

        /// <summary>
        /// The correlated subquery takes the budget number from the OFI_SOLICITACAO row with the
        /// same empresa, revenda, contato and solicitação. Only rows still holding -1 are changed.
        /// If no solicitation row matches, the subquery returns NULL and the column is set to NULL.
        /// If more than one row matches, the database raises a single-row subquery error.
        /// </summary>
        public void AlteraNroOrcamento(int pEmpresa, int pRevenda, long pContato, IDbTransaction transaction = null)
        {
            var query = @"Update OFI_SERVICO_ORCAMENTO Set NRO_ORCAMENTO = 
										(Select OFI_SOLICITACAO.NRO_ORCAMENTO
										 From OFI_SOLICITACAO 
										 Where OFI_SERVICO_ORCAMENTO.EMPRESA = OFI_SOLICITACAO.EMPRESA
											and OFI_SERVICO_ORCAMENTO.REVENDA = OFI_SOLICITACAO.REVENDA 
											and OFI_SERVICO_ORCAMENTO.CONTATO = OFI_SOLICITACAO.CONTATO
											and OFI_SERVICO_ORCAMENTO.NRO_SOLICITACAO = OFI_SOLICITACAO.NRO_SOLICITACAO)
								   Where EMPRESA = :Empresa 
										and REVENDA = :Revenda
										and CONTATO = :Contato
										and NRO_ORCAMENTO = -1";

            var res = DbContext.Execute(query, new { Empresa = pEmpresa, Revenda = pRevenda, Contato = pContato }, transaction, true);
        }

		/// <summary>
		/// All six key columns must match, budget number included. The result is the single mapped
		/// row found by Obter.
		/// </summary>
		public OfiServicoOrcamentoModel ObterOfiServicoOrcamento(int empresa, int revenda, long contato, long nroOrcamento, int nroSolicitacao, int nroLancamento, DbTransaction transaction = null)
		{
			var query = OfiServicoOrcamentoModulo.SELECT_OFI_SERVICO_ORCAMENTO + @" where EMPRESA = :empresa 
							 and REVENDA = :revenda
							 and CONTATO = :contato
                             and NRO_ORCAMENTO = :nroOrcamento
							 and NRO_SOLICITACAO = :nroSolicitacao
							 and NRO_LANCAMENTO = :nroLancamento";

			return DbContext.Obter<OfiServicoOrcamentoModel>(query, new { empresa, revenda, contato, nroOrcamento, nroSolicitacao, nroLancamento }, transaction);
		}

		/// <summary>
		/// Builds one list of services ('S') and parts ('P') for a budget. Service codes come from
		/// OFI_SERVICO.MAODEOBRA, with the description taken from the budget row itself. Part codes
		/// and descriptions come from PEC_ITEM_ESTOQUE. The casts give both branches the same
		/// column types so the UNION lines up. UNION also drops rows that are identical in every
		/// column. Sorting by Tipo puts parts before services, each group ordered by item code.
		/// </summary>
		public List<ServicoPecaOrcamentoModel> ListaServicoPecaOrcamento(int empresa, int revenda, long contato, long nroOrcamento, IDbTransaction transaction = null)
		{   
			var select = @" SELECT 'S' Tipo,
								 CAST((SELECT MAODEOBRA 
									   FROM OFI_SERVICO
                                       WHERE EMPRESA = ORC.EMPRESA 
                                         AND SERVICO = ORC.SERVICO) AS VARCHAR(20)) Item,
                                 CAST(ORC.DESCRICAO AS VARCHAR(90)) Descricao,
                                 ORC.QUANTIDADE Quantidade,
                                 ORC.NRO_ORCAMENTO NroOrcamento,
                                 ORC.NRO_SOLICITACAO NroSolicitacao,
                                 ORC.NRO_LANCAMENTO NroLancamento
                           FROM OFI_SERVICO_ORCAMENTO ORC
                          WHERE ORC.EMPRESA = :empresa
                            AND ORC.REVENDA = :revenda
                            AND ORC.CONTATO = :contato
							AND ORC.NRO_ORCAMENTO = :nroOrcamento
                          UNION 
                          SELECT 'P' Tipo,
                                 CAST((SELECT ITEM_ESTOQUE_PUB 
									   FROM PEC_ITEM_ESTOQUE 
                                       WHERE EMPRESA = ORC.EMPRESA
                                         AND ITEM_ESTOQUE = ORC.ITEM_ESTOQUE) AS VARCHAR(20)) Item,
                                 CAST((SELECT DES_ITEM_ESTOQUE 
									   FROM PEC_ITEM_ESTOQUE
                                       WHERE EMPRESA = ORC.EMPRESA
                                         AND ITEM_ESTOQUE = ORC.ITEM_ESTOQUE) AS VARCHAR(90)) Descricao,
                                 ORC.QUANTIDADE Quantidade,
                                 ORC.NRO_ORCAMENTO NroOrcamento,
                                 ORC.NRO_SOLICITACAO NroSolicitacao,
                                 ORC.NRO_LANCAMENTO NroLancamento
                           FROM OFI_PECA_ORCAMENTO ORC
                          WHERE ORC.EMPRESA = :empresa
                            AND ORC.REVENDA = :revenda
							AND ORC.CONTATO = :contato
							AND ORC.NRO_ORCAMENTO = :nroOrcamento
						ORDER BY Tipo, Item ";

			return DbContext.ObterLista<ServicoPecaOrcamentoModel>(select, new { empresa, revenda, contato, nroOrcamento }, transaction);
		}   
		
		/// <summary>
		/// Unlike Insere, every value, including NroOrcamento, comes from registro. The Portuguese
		/// message depends only on whether the affected-row count is above zero.
		/// </summary>
		public string CriaRegistroOfiServicoOrcamento(OfiServicoOrcamentoModel registro, IDbTransaction transaction = null)
		{
			var query = @"INSERT INTO ofi_servico_orcamento (
					EMPRESA,
					REVENDA,
					CONTATO,
					NRO_ORCAMENTO,
					NRO_SOLICITACAO,
					NRO_LANCAMENTO,
					SITUACAO,
					ESPECIALIDADE,
					MECANICO,
					KIT,
					SERVICO,
					QUANTIDADE,
					VAL_UNITARIO,
					VAL_DESCONTO,
					PER_DESCONTO,
					VAL_AJUSTADO,
					TIPO_DESCONTO,
					AGENDADO,
					DESCRICAO)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:NroOrcamento,
					:NroSolicitacao,
					:NroLancamento,
					:Situacao,
					:Especialidade,
					:Mecanico,
					:Kit,
					:Servico,
					:Quantidade,
					:ValUnitario,
					:ValDesconto,
					:PerDesconto,
					:ValAjustado,
					:TipoDesconto,
					:Agendado,
					:Descricao)";

			if (DbContext.Execute(query, registro, transaction, true) > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Returns true when at least one row exists for the five keys, whatever its budget number.
		/// EMPRESA is selected because a matching row always has it equal to :empresa, so it is
		/// never null; null therefore means no row was found.
		/// </summary>
		public bool ValidaOfiServicoOrcamento(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction dbTransaction = null)
		{
			var sql = @" SELECT EMPRESA 
						 FROM OFI_SERVICO_ORCAMENTO 
						 WHERE EMPRESA = :empresa 
						   AND REVENDA = :revenda 
						   AND CONTATO = :contato 
						   AND NRO_SOLICITACAO = :nroSolicitacao
						   AND NRO_LANCAMENTO = :nroLancamento ";
			int? retorno = DbContext.ObterScalar<int?>(sql, new { empresa, revenda, contato, nroSolicitacao, nroLancamento }, dbTransaction);
			return retorno != null;
		}
    }
}
