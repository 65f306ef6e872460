/*
 * Reads, inserts, updates and deletes rows of FIN_COAF_DETALHAMENTO, each identified by empresa,
 * revenda and contato, through the DbContext inherited from BaseModulo. Every method takes an
 * optional transaction and hands it to the DbContext call, so a caller can group several of them
 * in one unit of work. Reads map columns onto FinCoafDetalhamentoModel through SQL aliases. Writes
 * turn the affected-row count into a Portuguese status message.
 */
using System.Collections.Generic;
using System.Data;

using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.veiculos;
using MelveLin.DTO.Filtros;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Results;
using MelveLin.Infra.Modulos;

namespace MelveLin.Veiculo.Modulo
{
	public class FinCoafDetalhamentoModulo : BaseModulo
	{
		public FinCoafDetalhamentoModulo() : this(null) { }

		public FinCoafDetalhamentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		public List<FinCoafDetalhamentoModel> ObterListaFinCoafDetalhamento(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// Only empresa and revenda are filtered, so this returns every contato of that pair,
			// and an empty list when there is none.
			var sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						DES_DETALHAMENTO DesDetalhamento
					FROM FIN_COAF_DETALHAMENTO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.ObterLista<FinCoafDetalhamentoModel>(sql, new { empresa, revenda}, transaction);
		}

		public FinCoafDetalhamentoModel ObterRegistroFinCoafDetalhamento(FinCoafDetalhamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						CONTATO Contato,
						DES_DETALHAMENTO DesDetalhamento
					FROM FIN_COAF_DETALHAMENTO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato";

			// The :Empresa, :Revenda and :Contato placeholders are bound from the same-named
			// properties of the identifier model.
			return DbContext.Obter<FinCoafDetalhamentoModel>(sql, identificadorRegistro, transaction);
		}

		public string CriaRegistroFinCoafDetalhamento(FinCoafDetalhamentoModel registro, IDbTransaction transaction = null)
		{
			var sql = $@"INSERT INTO FIN_COAF_DETALHAMENTO (
					EMPRESA,
					REVENDA,
					CONTATO,
					DES_DETALHAMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:Contato,
					:DesDetalhamento)";

			// A count of zero gives the "nothing saved" message. An exception from the insert
			// reaches the caller as it is, unlike update and delete, which wrap theirs.
			if (DbContext.Execute(sql, registro, transaction) > 0)
		          return "Registro gravado com sucesso";
		        else
		          return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroFinCoafDetalhamento(FinCoafDetalhamentoModel registro, FinCoafDetalhamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The key columns can be changed too. New values come from registro, and the row is
			// located by the Original* parameters, so the combined update model must carry both
			// sets.
			var sql = $@"UPDATE FIN_COAF_DETALHAMENTO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						CONTATO = :Contato,
						DES_DETALHAMENTO = :DesDetalhamento
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND CONTATO = :OriginalContato";

			try
			{
				if (DbContext.Execute(sql, new FinCoafDetalhamentoUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch (System.Exception ex)
			{
				// The full exception text, including its stack trace, is appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'FIN_COAF_DETALHAMENTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
			}
		}

		public string ExcluiRegistroFinCoafDetalhamento(int Empresa, int Revenda, long Contato, IDbTransaction transaction = null)
		{
			var sql = $@"DELETE FROM FIN_COAF_DETALHAMENTO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND CONTATO = :Contato";

			try
			{
				// Only the key properties are set, because the DELETE binds nothing else.
				// DesDetalhamento stays at its default.
				var result = DbContext.Execute(sql, new FinCoafDetalhamentoModel()
				{
					Empresa = Empresa,
					Revenda = Revenda,
					Contato = Contato,
				}, transaction);

				// The count goes into the message. For example, a result of 1 gives "1 registro(s)
				// excluído(s) com sucesso".
				if (result > 0)
					return result.ToString() + " registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'FIN_COAF_DETALHAMENTO'." + ex.ToString());
			}
		}
	}
}
