/*
 * Reads and writes rows of the GMA_APRESENTACAO table through the DbContext inherited from
 * BaseModulo, with one SQL statement per method. Every method takes an optional transaction and
 * passes it straight to the context, so a caller can group several calls into one unit of work.
 * Reads map columns onto GmaApresentacaoModel through aliases. Writes report their outcome as a
 * status string chosen by the affected-row count, and update and delete rethrow any failure as a
 * BeltaroException carrying 412.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using System.Data;
using System;

namespace MelveLin.GestaoMateriaisConsumo.Modulos
{
	public class GmaApresentacaoModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the other constructor with a null context, leaving what happens to that null
		/// to BaseModulo.
		/// </summary>
		public GmaApresentacaoModulo() : this(null) { }

		public GmaApresentacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		public List<GmaApresentacaoModel> ObterListaGmaApresentacao(IDbTransaction transaction = null)
		{
			// Each column is aliased to its model property name so the mapper can fill the model;
			// with no WHERE or ORDER BY, every row comes back in no guaranteed order.
			string sql = @"SELECT 
						APRESENTACAO Apresentacao,
						DESCRICAO Descricao,
						QTD_APRESENTACAO QtdApresentacao
					FROM GMA_APRESENTACAO";


			return this.DbContext.ObterLista<GmaApresentacaoModel>(sql, new { }, transaction);
		}

		public GmaApresentacaoModel ObterRegistroGmaApresentacao(GmaApresentacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						APRESENTACAO Apresentacao,
						DESCRICAO Descricao,
						QTD_APRESENTACAO QtdApresentacao
					FROM GMA_APRESENTACAO 
					WHERE 
						APRESENTACAO = :Apresentacao";

			// The whole identifier object is the parameter source, but the query only reads its
			// Apresentacao value for the :Apresentacao placeholder.
			return DbContext.Obter<GmaApresentacaoModel>(sql, identificadorRegistro, transaction);
		}

		public string CriaRegistroGmaApresentacao(GmaApresentacaoModel registro, IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO GMA_APRESENTACAO (
					APRESENTACAO,
					DESCRICAO,
					QTD_APRESENTACAO)
					VALUES (
					:Apresentacao,
					:Descricao,
					:QtdApresentacao)";
			// Zero affected rows yields the second message instead of an exception; errors raised
			// by Execute here reach the caller unwrapped, unlike in update and delete.
			if (base.DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroGmaApresentacao(GmaApresentacaoModel registro, GmaApresentacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The key column is in the SET list, so a row can get a new key: new values bind by
			// plain names while the row is found by :OriginalApresentacao, which is why the
			// parameter object is built from both arguments.
			string sql = @"UPDATE GMA_APRESENTACAO SET 
						APRESENTACAO = :Apresentacao,
						DESCRICAO = :Descricao,
						QTD_APRESENTACAO = :QtdApresentacao
					WHERE
						APRESENTACAO = :OriginalApresentacao";
			try
			{
				if (base.DbContext.Execute(sql, new GmaApresentacaoUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception exc)
			{
				// The inner exception's full text is appended to the message, so the cause
				// survives even though the original exception object is not passed on.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'GMA_APRESENTACAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exc.ToString(), "", null, 412, "");
			}
		}

		public string ExcluiRegistroGmaApresentacao(string Apresentacao, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM GMA_APRESENTACAO WHERE APRESENTACAO = :Apresentacao";

			try
			{
				// Only the key property is set; the statement reads no other parameter, so the
				// rest of the model can stay at its defaults.
				int nroDeRegistrosAfetados = base.DbContext.Execute(sql, new GmaApresentacaoModel{
				Apresentacao = Apresentacao
				}, transaction);
				if (nroDeRegistrosAfetados > 0)
				{
					return nroDeRegistrosAfetados + " registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception exc)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'GMA_APRESENTACAO'." + exc.ToString(), null, 412, "");
			}
		}
	}
}
