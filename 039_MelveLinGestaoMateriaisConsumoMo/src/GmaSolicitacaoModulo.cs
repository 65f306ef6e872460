/*
 * Reads and writes rows of the GMA_SOLICITACAO table through the injected database context, using
 * SQL text whose colon-prefixed parameters are bound by name from the properties of the object
 * passed with it. Create, update and delete report their outcome as a message string chosen by the
 * affected row count, while proposal updates return nothing. Every method except the situation
 * lookup accepts an optional transaction and passes it straight to the context, so a caller can
 * group several calls into one unit of work.
 */
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.GestaoMateriaisConsumo.Modulos
{
	public class GmaSolicitacaoModulo : BaseModulo
	{
		public GmaSolicitacaoModulo() : this(null) { }

		public GmaSolicitacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Returns every row with no filter; each column is aliased to the model property name so
		/// the context can map results by name.
		/// </summary>
		public List<GmaSolicitacaoModel> ObterListaGmaSolicitacao(IDbTransaction transaction = null)
		{
			string query = @"SELECT 
						NRO_SOLICITACAO NroSolicitacao,
						EMPRESA Empresa,
						REVENDA Revenda,
						DEPARTAMENTO Departamento,
						USUARIO Usuario,
						OBSERVACAO Observacao,
						TIPO_GERACAO TipoGeracao,
						DATA_SOLICITACAO DataSolicitacao,
						ORIGEM Origem,
						VEICULO Veiculo,
						NRO_OS NroOs,
						DESPESA Despesa,
						STATUS Status,
						PROJETO Projeto,
						TIPO Tipo,
						ORCAMENTO Orcamento,
						REVENDA_PROPOSTA RevendaProposta,
						EMPRESA_PROPOSTA EmpresaProposta,
						NRO_PROPOSTA NroProposta,
						FORNECEDOR Fornecedor
					FROM GMA_SOLICITACAO";

			return this.DbContext.ObterLista<GmaSolicitacaoModel>(query, new { }, transaction);
		}

		/// <summary>
		/// Only NroSolicitacao from the identifier is referenced by the WHERE clause, so it is the
		/// sole value that selects the row.
		/// </summary>
		public GmaSolicitacaoModel ObterRegistroGmaSolicitacao(GmaSolicitacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string query = @"SELECT 
						NRO_SOLICITACAO NroSolicitacao,
						EMPRESA Empresa,
						REVENDA Revenda,
						DEPARTAMENTO Departamento,
						USUARIO Usuario,
						OBSERVACAO Observacao,
						TIPO_GERACAO TipoGeracao,
						DATA_SOLICITACAO DataSolicitacao,
						ORIGEM Origem,
						VEICULO Veiculo,
						NRO_OS NroOs,
						DESPESA Despesa,
						STATUS Status,
						PROJETO Projeto,
						TIPO Tipo,
						ORCAMENTO Orcamento,
						REVENDA_PROPOSTA RevendaProposta,
						EMPRESA_PROPOSTA EmpresaProposta,
						NRO_PROPOSTA NroProposta,
						FORNECEDOR Fornecedor
					FROM GMA_SOLICITACAO 
					WHERE 
						NRO_SOLICITACAO = :NroSolicitacao";

			return this.DbContext.Obter<GmaSolicitacaoModel>(query, identificadorRegistro, transaction);
		}

		public string CriaRegistroGmaSolicitacao(GmaSolicitacaoModel registro, IDbTransaction transaction = null)
		{
			string cmdSql = @"INSERT INTO GMA_SOLICITACAO (
					NRO_SOLICITACAO,
					EMPRESA,
					REVENDA,
					DEPARTAMENTO,
					USUARIO,
					OBSERVACAO,
					TIPO_GERACAO,
					DATA_SOLICITACAO,
					ORIGEM,
					VEICULO,
					NRO_OS,
					DESPESA,
					STATUS,
					PROJETO,
					TIPO,
					ORCAMENTO,
					REVENDA_PROPOSTA,
					EMPRESA_PROPOSTA,
					NRO_PROPOSTA,
					FORNECEDOR)
					VALUES (
					:NroSolicitacao,
					:Empresa,
					:Revenda,
					:Departamento,
					:Usuario,
					:Observacao,
					:TipoGeracao,
					:DataSolicitacao,
					:Origem,
					:Veiculo,
					:NroOs,
					:Despesa,
					:Status,
					:Projeto,
					:Tipo,
					:Orcamento,
					:RevendaProposta,
					:EmpresaProposta,
					:NroProposta,
					:Fornecedor)";

			// The insert is not wrapped in try/catch, so any database error propagates unchanged,
			// unlike the update and delete methods.
			int _resultado = this.DbContext.Execute(cmdSql, registro, transaction);

			if (_resultado > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The SET list includes NRO_SOLICITACAO itself while the WHERE uses
		/// OriginalNroSolicitacao, so the key can be changed; the parameter object built from both
		/// arguments must supply both values.
		/// </summary>
		public string AlteraRegistroGmaSolicitacao(GmaSolicitacaoModel registro, GmaSolicitacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string cmdSql = @"UPDATE GMA_SOLICITACAO SET 
						NRO_SOLICITACAO = :NroSolicitacao,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						DEPARTAMENTO = :Departamento,
						USUARIO = :Usuario,
						OBSERVACAO = :Observacao,
						TIPO_GERACAO = :TipoGeracao,
						DATA_SOLICITACAO = :DataSolicitacao,
						ORIGEM = :Origem,
						VEICULO = :Veiculo,
						NRO_OS = :NroOs,
						DESPESA = :Despesa,
						STATUS = :Status,
						PROJETO = :Projeto,
						TIPO = :Tipo,
						ORCAMENTO = :Orcamento,
						REVENDA_PROPOSTA = :RevendaProposta,
						EMPRESA_PROPOSTA = :EmpresaProposta,
						NRO_PROPOSTA = :NroProposta,
						FORNECEDOR = :Fornecedor
					WHERE
						NRO_SOLICITACAO = :OriginalNroSolicitacao";

			try
			{
				int resultado = this.DbContext.Execute(cmdSql, new GmaSolicitacaoUpdateModel(registro, identificadorRegistro) { }, transaction);

				if (resultado > 0)
				{
					return "Registro atualizado com sucesso";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
                // Any exception is rethrown as one error with code 412, with the original
                // exception text appended to the message.
                throw new ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'GMA_SOLICITACAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
			}
		}

		public string ExcluiRegistroGmaSolicitacao(int NroSolicitacao, IDbTransaction transaction = null)
		{
			string cmdSql = "DELETE FROM GMA_SOLICITACAO WHERE NRO_SOLICITACAO = :NroSolicitacao";

			try
			{
				// Only NroSolicitacao is set on the model; it exists just to bind the single
				// parameter in the DELETE.
				int resultado = this.DbContext.Execute(cmdSql, new GmaSolicitacaoModel { NroSolicitacao = NroSolicitacao }, transaction);

				if (resultado > 0)
				{
					// The count is embedded in the message, e.g. one deleted row gives "1
					// registro(s) excluído(s) com sucesso".
					return $"{resultado} registro(s) excluído(s) com sucesso";
				}

				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
                throw new ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'GMA_SOLICITACAO'." + ex.ToString(), null, 412, "", null);
			}
		}

		/// <summary>
		/// Sets STATUS to 1 and records the proposal identifiers and date on one solicitation; the
		/// affected row count is not checked, so the call completes the same way whether or not a
		/// row matched.
		/// </summary>
		public void AtualizarDadosProposta(int empresa, int revenda, int proposta, DateTime data, int nroSolicitacao, IDbTransaction transaction = null)
		{
			string query = @"UPDATE GMA_SOLICITACAO
                               SET STATUS = 1,
                                   EMPRESA_PROPOSTA = :empresa,
                                   REVENDA_PROPOSTA = :revenda,
                                   NRO_PROPOSTA = :proposta,
                                   DATA_SOLICITACAO = :data
                             WHERE NRO_SOLICITACAO = :nroSolicitacao";

			// The anonymous object's property names match the lowercase SQL parameter names, which
			// is how the values are bound.
			this.DbContext.Execute(query, new { empresa, revenda, proposta, data, nroSolicitacao }, transaction);
		}

		public List<string> RetornaGmaSituacao(int empresa, int revenda, int nroOrcamento)
		{
			// Builds the key compared against OBSERVACAO: empresa and revenda padded to 2 digits,
			// the budget number to 10, joined by semicolons; empresa 1, revenda 5, orçamento 123
			// gives "01;05;0000000123".
			var observacao = $"{empresa.ToString().PadLeft(2, '0')};{revenda.ToString().PadLeft(2, '0')};{nroOrcamento.ToString().PadLeft(10, '0')}";

			// Joins each matching solicitation to its material rows and returns one SITUACAO per
			// material row, or an empty list when nothing matches; no transaction is passed here.
			return this.DbContext.ObterLista<string>(
				@"select GSMA.SITUACAO
										        from GMA_SOLICITACAO GS,
													 GMA_SOLICITACAO_MATERIAL GSMA
											   where GS.OBSERVACAO = :observacao
											     and GS.NRO_SOLICITACAO = GSMA.NRO_SOLICITACAO", new
				{
					observacao
				});
		}
	}
}
