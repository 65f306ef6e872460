/*
 * Reads and maintains SCA_TIPO_CARACTERISTICA, keyed by COD_CARACTERISTICA, through the DbContext
 * inherited from BaseModulo. The read methods map aliased columns into ScaTipoCaracteristicaModel
 * objects. The write methods return a Portuguese status message chosen by the affected-row count
 * instead of the count itself. Update and delete wrap any exception from the context in a
 * BeltaroException whose message carries the original exception text, while insert lets exceptions
 * pass unchanged.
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
	/// -Classe de Modulo da tabela "SCA_TIPO_CARACTERISTICA"
	/// </summary>
	public class ScaTipoCaracteristicaModulo : BaseModulo
		{
		#region construtores

		public ScaTipoCaracteristicaModulo() : this(null) { }
		public ScaTipoCaracteristicaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion

		public List<ScaTipoCaracteristicaModel> ObterListaScaTipoCaracteristica(IDbTransaction transaction = null)
			{
			string sql = @"SELECT 
						COD_CARACTERISTICA CodCaracteristica,
						DESC_CARACTERISTICA DescCaracteristica
					FROM SCA_TIPO_CARACTERISTICA";

			var result = DbContext.ObterLista<ScaTipoCaracteristicaModel>(sql, new { }, transaction);
			return result;
			}

		public ScaTipoCaracteristicaModel ObterRegistroScaTipoCaracteristica(ScaTipoCaracteristicaBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
			string sql = @"SELECT 
						COD_CARACTERISTICA CodCaracteristica,
						DESC_CARACTERISTICA DescCaracteristica
					FROM SCA_TIPO_CARACTERISTICA 
					WHERE 
						COD_CARACTERISTICA = :CodCaracteristica";

			// The identifier's CodCaracteristica binds to the single key placeholder.
			var result = DbContext.Obter<ScaTipoCaracteristicaModel>(sql, identificadorRegistro, transaction);
			return result;
			}
		#endregion

		#region CRUD
		public string CriaRegistroScaTipoCaracteristica(ScaTipoCaracteristicaModel registro, IDbTransaction transaction = null)
			{
			string sql = @"INSERT INTO SCA_TIPO_CARACTERISTICA (
					COD_CARACTERISTICA,
					DESC_CARACTERISTICA)
					VALUES (
					:CodCaracteristica,
					:DescCaracteristica)";

			// The model's CodCaracteristica and DescCaracteristica supply the two VALUES
			// placeholders. Zero affected rows gives the "nothing recorded" message rather than an
			// error.
			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
			}

		public string AlteraRegistroScaTipoCaracteristica(ScaTipoCaracteristicaModel registro, ScaTipoCaracteristicaBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
			// The key column is itself in the SET list, so a record can be given a new code: the
			// WHERE finds the row by :OriginalCodCaracteristica while :CodCaracteristica writes
			// the new value.
			string sql = @"UPDATE SCA_TIPO_CARACTERISTICA SET 
						COD_CARACTERISTICA = :CodCaracteristica,
						DESC_CARACTERISTICA = :DescCaracteristica
					WHERE
						COD_CARACTERISTICA = :OriginalCodCaracteristica";

			try
				{
				// The update model merges the new values from registro with the original key from
				// identificadorRegistro into one parameter object.
				if (DbContext.Execute(sql, new ScaTipoCaracteristicaUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";

				return "Nenhum registro foi atualizado";
				}
			catch (Exception ex)
				{
				throw new ExceptionManager.BeltaroException(@"Erro ao atualizar registro na tabela 'SCA_TIPO_CARACTERISTICA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
				}
			}

		public string ExcluiRegistroScaTipoCaracteristica(int CodCaracteristica, IDbTransaction transaction = null)
			{
			string sql = @"DELETE FROM SCA_TIPO_CARACTERISTICA WHERE COD_CARACTERISTICA = :CodCaracteristica";

			try
				{
				// A model with only the key set is the parameter object. The returned count goes
				// into the success message, so 1 gives "1 registro(s) excluído(s) com sucesso".
				int retorno = DbContext.Execute(sql, new ScaTipoCaracteristicaModel { CodCaracteristica = CodCaracteristica }, transaction);

				if (retorno > 0)
					return $"{retorno} registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
				}
			catch (Exception ex)
				{
				throw new ExceptionManager.BeltaroException(@"Erro ao excluir registro na tabela 'SCA_TIPO_CARACTERISTICA'." + ex.ToString());
				}
			}
		#endregion
		}
    }
