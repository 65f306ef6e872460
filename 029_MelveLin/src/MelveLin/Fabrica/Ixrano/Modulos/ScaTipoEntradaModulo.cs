/*
 * Reads and maintains SCA_TIPO_ENTRADA, whose key TIPO_ENTRADA is a string, through the inherited
 * DbContext. Lists and single records come back as ScaTipoEntradaModel. Insert, update and delete
 * return status messages picked from the affected-row count. Only update and delete catch
 * exceptions; they rethrow them as BeltaroException with the original exception text appended to a
 * fixed message.
 */
namespace MelveLin.Fabrica.Ixrano.Modulos
    {
    using System.Collections.Generic;

    using MelveLin.DTO.Models.Fabrica;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;

    using System;
    using System.Data;

    #region Obter Listas

	#endregion



	#region Obter Registros

	/// <summary>
	/// -Classe de Modulo da tabela "SCA_TIPO_ENTRADA"
	/// </summary>
	public class ScaTipoEntradaModulo : BaseModulo
		{
		#region construtores

		public ScaTipoEntradaModulo() : this(null) { }
		public ScaTipoEntradaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion

		public List<ScaTipoEntradaModel> ObterListaScaTipoEntrada(IDbTransaction transaction = null)
			{
			string sql = @"SELECT 
						TIPO_ENTRADA TipoEntrada,
						DESC_TIPO_ENTRADA DescTipoEntrada
					FROM SCA_TIPO_ENTRADA";

			// There is no filter and no ORDER BY, so rows come back in whatever order the database
			// returns them.
			var result = DbContext.ObterLista<ScaTipoEntradaModel>(sql, new { }, transaction);
			return result;
			}

		public ScaTipoEntradaModel ObterRegistroScaTipoEntrada(ScaTipoEntradaBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
			string sql = @"SELECT 
						TIPO_ENTRADA TipoEntrada,
						DESC_TIPO_ENTRADA DescTipoEntrada
					FROM SCA_TIPO_ENTRADA 
					WHERE 
						TIPO_ENTRADA = :TipoEntrada";

			// The identifier's TipoEntrada property binds to the key placeholder.
			var result = DbContext.Obter<ScaTipoEntradaModel>(sql, identificadorRegistro, transaction);
			return result;
			}
		#endregion

		#region CRUD
		public string CriaRegistroScaTipoEntrada(ScaTipoEntradaModel registro, IDbTransaction transaction = null)
			{
			string sql = @"INSERT INTO SCA_TIPO_ENTRADA (
					TIPO_ENTRADA,
					DESC_TIPO_ENTRADA)
					VALUES (
					:TipoEntrada,
					:DescTipoEntrada)";

			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
			}

		public string AlteraRegistroScaTipoEntrada(ScaTipoEntradaModel registro, ScaTipoEntradaBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
			// Because TIPO_ENTRADA is also in the SET list, an update can change the key:
			// :OriginalTipoEntrada finds the row and :TipoEntrada holds its new value.
			string sql = @"UPDATE SCA_TIPO_ENTRADA SET 
						TIPO_ENTRADA = :TipoEntrada,
						DESC_TIPO_ENTRADA = :DescTipoEntrada
					WHERE
						TIPO_ENTRADA = :OriginalTipoEntrada";

			try
				{
				// ScaTipoEntradaUpdateModel combines registro and identificadorRegistro, so one
				// object supplies both the new values and the original key.
				if (DbContext.Execute(sql, new ScaTipoEntradaUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";

				return "Nenhum registro foi atualizado";
				}
			catch (Exception ex)
				{
				throw new ExceptionManager.BeltaroException(@"Erro ao atualizar registro na tabela 'SCA_TIPO_ENTRADA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
				}
			}

		public string ExcluiRegistroScaTipoEntrada(string TipoEntrada, IDbTransaction transaction = null)
			{
			string sql = @"DELETE FROM SCA_TIPO_ENTRADA WHERE TIPO_ENTRADA = :TipoEntrada";

			try
				{
				// Only TipoEntrada is set on the parameter model, since the statement has no other
				// placeholder. A count of 0 gives the "nothing deleted" message.
				int retorno = DbContext.Execute(sql, new ScaTipoEntradaModel { TipoEntrada = TipoEntrada }, transaction);

				if (retorno > 0)
					return $"{retorno} registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
				}
			catch (Exception ex)
				{
				throw new ExceptionManager.BeltaroException(@"Erro ao excluir registro na tabela 'SCA_TIPO_ENTRADA'." + ex.ToString());
				}
			}
		#endregion
		}
    }
