/*
 * Reads and writes SCA_TIPO_REVISAO, whose rows are identified by the single column SCA_TIPO and
 * described by SCA_DES_TIPO. Queries map aliased columns onto ScaTipoRevisaoModel. Writes run
 * through DbContext.Execute with an optional transaction and report their outcome as message
 * strings. Update and delete failures are rewrapped as BeltaroException with HTTP 412.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaTipoRevisaoModulo : BaseModulo
	{
		public ScaTipoRevisaoModulo():this(null){}
		public ScaTipoRevisaoModulo(IMelveLinDbContext dbContext) : base(dbContext){}

		public List<ScaTipoRevisaoModel> ObterListaScaTipoRevisao(IDbTransaction transaction = null)
		{
			// There is no WHERE clause, so every row is returned, in whatever order the database
			// yields them.
			string sql = "SELECT \n" +
						 "\t\t\t\t\t\tSCA_TIPO ScaTipo,\n" +
						 "\t\t\t\t\t\tSCA_DES_TIPO ScaDesTipo\n" +
						 "\t\t\t\t\tFROM SCA_TIPO_REVISAO";

			var model = DbContext.ObterLista<ScaTipoRevisaoModel>(sql, new { }, transaction);

			return model;
		}

		public ScaTipoRevisaoModel ObterRegistroScaTipoRevisao(ScaTipoRevisaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = "SELECT \n" +
						 "\t\t\t\t\t\tSCA_TIPO ScaTipo,\n" +
						 "\t\t\t\t\t\tSCA_DES_TIPO ScaDesTipo\n" +
						 "\t\t\t\t\tFROM SCA_TIPO_REVISAO \n" +
						 "\t\t\t\t\tWHERE \n" +
						 "\t\t\t\t\t\tSCA_TIPO = :ScaTipo";

			// The identifier supplies :ScaTipo through its property of the same name.
			var model = DbContext.Obter<ScaTipoRevisaoModel>(sql, identificadorRegistro, transaction);

			return model;
		}

		public string CriaRegistroScaTipoRevisao(ScaTipoRevisaoModel registro, IDbTransaction transaction = null)
		{
			var sql = "INSERT INTO SCA_TIPO_REVISAO (\n" +
					  "\t\t\t\t\tSCA_TIPO,\n" +
					  "\t\t\t\t\tSCA_DES_TIPO)\n" +
					  "\t\t\t\t\tVALUES (\n" +
					  "\t\t\t\t\t:ScaTipo,\n" +
					  "\t\t\t\t\t:ScaDesTipo)";
			// Errors from the insert are not caught here and propagate exactly as the context
			// throws them.
			int linhasAfetadas = DbContext.Execute(sql, registro, transaction);
			if (linhasAfetadas > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroScaTipoRevisao(ScaTipoRevisaoModel registro, ScaTipoRevisaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// SCA_TIPO itself can be changed. The row is located by :OriginalScaTipo, which the
			// update model takes from identificadorRegistro.
			var sql = "UPDATE SCA_TIPO_REVISAO SET \n" +
					  "\t\t\t\t\t\tSCA_TIPO = :ScaTipo,\n" +
					  "\t\t\t\t\t\tSCA_DES_TIPO = :ScaDesTipo\n" +
					  "\t\t\t\t\tWHERE\n" +
					  "\t\t\t\t\t\tSCA_TIPO = :OriginalScaTipo";

			try
			{
				int linhasAfetadas = DbContext.Execute(sql, new ScaTipoRevisaoUpdateModel(registro, identificadorRegistro), transaction);

				if (linhasAfetadas > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_TIPO_REVISAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), httpCode: 412);
			}
		}
		public string ExcluiRegistroScaTipoRevisao(int ScaTipo, IDbTransaction transaction = null)
		{
			var sql = "DELETE FROM SCA_TIPO_REVISAO WHERE SCA_TIPO = :ScaTipo";

			try
			{
				// Only ScaTipo is set because the DELETE binds no other parameter.
				int linhasAfetadas = DbContext.Execute(sql, new ScaTipoRevisaoModel
				{
					ScaTipo = ScaTipo
				}, transaction);

				if (linhasAfetadas > 0)
				{
					return $"{linhasAfetadas} registro(s) excluído(s) com sucesso";
				}

				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_TIPO_REVISAO'." + ex.ToString(), httpCode: 412);
			}
		}

		public string SelRegistroTipoRevisao()
		{
			// Returns only the SQL text and never executes it, unlike
			// SelRegistroTipoFinanciamento, which runs its query; this text has no filter and no
			// ORDER BY.
			return "SELECT\n\t\t\t\t\t\tSCA_TIPO,\n\t\t\t\t\t\tSCA_DES_TIPO\n\t\t\t\t\tFROM\n\t\t\t\t\t\tSCA_TIPO_REVISAO\n\t\t\t\t\t";
		}
	}
}
