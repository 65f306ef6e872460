/*
 * Reads and writes rows of SCA_CAD_TIPO_GARANTIA through the DbContext inherited from BaseModulo.
 * Each method builds one SQL string with colon-prefixed named parameters and hands it to a
 * DbContext call, along with a parameter object whose property names match those placeholders and
 * an optional transaction. Lookups go either by ID_TIPO_GARANTIA or by COD_TIPO_GARANTIA. Insert,
 * update and delete turn the affected-row count into a Portuguese status message instead of
 * returning it, and update and delete wrap database errors in a BeltaroException. Nothing is kept
 * between calls except the context, so calls that receive the same transaction share one unit of
 * work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using System.Linq;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaCadTipoGarantiaModulo: BaseModulo
    {
        public ScaCadTipoGarantiaModulo() : this(null)
        {
        }

        public ScaCadTipoGarantiaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

		/// <summary>
		/// Returns every row with each column aliased to the model's property name so the mapper
		/// can bind it; there is no WHERE or ORDER BY, so row order is whatever the database
		/// yields.
		/// </summary>
		public List<ScaCadTipoGarantiaModel> ObterListaScaCadTipoGarantia(IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
					ID_TIPO_GARANTIA IdTipoGarantia,
					COD_TIPO_GARANTIA CodTipoGarantia,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao 
					FROM SCA_CAD_TIPO_GARANTIA ";

			return DbContext.ObterLista<ScaCadTipoGarantiaModel>(sql, new { }, transaction);
		}

		/// <summary>
		/// Looks up one row by ID, using the identifier object itself as the parameter source, so
		/// its IdTipoGarantia property feeds the :IdTipoGarantia placeholder.
		/// </summary>
		public ScaCadTipoGarantiaModel ObterRegistroScaCadTipoGarantia(ScaCadTipoGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
					ID_TIPO_GARANTIA IdTipoGarantia,
					COD_TIPO_GARANTIA CodTipoGarantia,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao 
					FROM SCA_CAD_TIPO_GARANTIA 
					WHERE ID_TIPO_GARANTIA = :IdTipoGarantia";

			return DbContext.Obter<ScaCadTipoGarantiaModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Same select keyed by COD_TIPO_GARANTIA; the compiler picks this overload when the
		/// argument is the Cod model rather than the Base model.
		/// </summary>
		public ScaCadTipoGarantiaModel ObterRegistroScaCadTipoGarantia(ScaCadTipoGarantiaCodModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
					ID_TIPO_GARANTIA IdTipoGarantia,
					COD_TIPO_GARANTIA CodTipoGarantia,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao 
					FROM SCA_CAD_TIPO_GARANTIA 
					WHERE COD_TIPO_GARANTIA = :CodTipoGarantia";

			return DbContext.Obter<ScaCadTipoGarantiaModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Starts from the guarantee type with the given code and follows it to
		/// SCA_OFI_TIPO_SERVICO, then to OFI_TIPO_SERVICO on matching EMPRESA, REVENDA and
		/// TIPO_SERVICO. Both joins are left joins, so a code with no linked service type still
		/// yields a row, with null ScaContratoManutencao and GoodWill, and a code linked to several
		/// service types yields several rows.
		/// </summary>
		public ScaTipoContratoServicoGarantiaResult ObterTipoContratoServicoGarantia(string CodTipoGarantia, IDbTransaction transaction = null)
		{
			var sql = @"select
							OTS.SCA_CONTRATO_MANUTENCAO ScaContratoManutencao,
							SOTS.GOOD_WILL GoodWill
						from
							SCA_CAD_TIPO_GARANTIA SCTG
						left join SCA_OFI_TIPO_SERVICO SOTS on
							(SOTS.ID_TIPO_GARANTIA = SCTG.ID_TIPO_GARANTIA)
						left join OFI_TIPO_SERVICO OTS on
							(OTS.EMPRESA = SOTS.EMPRESA
								and OTS.REVENDA = SOTS.REVENDA
								and OTS.TIPO_SERVICO = SOTS.TIPO_SERVICO)
						where
							SCTG.COD_TIPO_GARANTIA = :CodTipoGarantia";

			return DbContext.Obter<ScaTipoContratoServicoGarantiaResult>(sql, new { CodTipoGarantia }, transaction);
		}

		/// <summary>
		/// The anonymous object's codTipoGarantia property binds to :codTipoGarantia, and
		/// ExecuteScalar converts the first column of the result to int.
		/// </summary>
		public int ObterIdTipoGarantia(string codTipoGarantia, IDbTransaction transaction = null)
		{
			var sql = @"SELECT ID_TIPO_GARANTIA IdTipoGarantia
					FROM SCA_CAD_TIPO_GARANTIA 
					WHERE COD_TIPO_GARANTIA = :codTipoGarantia";

			return DbContext.ExecuteScalar<int>(sql, new { codTipoGarantia }, transaction);
		}

		/// <summary>
		/// Inserts the model exactly as given, so the caller must already have set IdTipoGarantia;
		/// no next number is generated here.
		/// </summary>
		public string CriaRegistroScaCadTipoGarantia(ScaCadTipoGarantiaModel registro, IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO SCA_CAD_TIPO_GARANTIA (ID_TIPO_GARANTIA,
					COD_TIPO_GARANTIA,
					DESCRICAO,
					SITUACAO,
					DTA_INATIVACAO) 
					VALUES (:IdTipoGarantia,
					:CodTipoGarantia,
					:Descricao,
					:Situacao,
					:DtaInativacao)";

			// Any positive affected count means success; zero produces the "nothing written"
			// message rather than an exception.
			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The SET list can change the ID itself, because it writes :IdTipoGarantia while the WHERE
		/// matches :OriginalIdTipoGarantia. The parameter object built from registro and
		/// identificadorRegistro must therefore supply both names.
		/// </summary>
		public string AlteraRegistroScaCadTipoGarantia(ScaCadTipoGarantiaModel registro, ScaCadTipoGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"UPDATE SCA_CAD_TIPO_GARANTIA SET 
					ID_TIPO_GARANTIA = :IdTipoGarantia,
					COD_TIPO_GARANTIA = :CodTipoGarantia,
					DESCRICAO = :Descricao,
					SITUACAO = :Situacao,
					DTA_INATIVACAO = :DtaInativacao 
					WHERE ID_TIPO_GARANTIA = :OriginalIdTipoGarantia";
			try
			{
				if (DbContext.Execute(sql, new ScaCadTipoGarantiaUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception err)
			{
				// Any database error is rethrown as a BeltaroException with status 500 and the
				// full exception text as the message.
				throw new BeltaroException(err.ToString(), "", null, 500);
			}
		}

		public string ExcluiRegistroScaCadTipoGarantia(int IdTipoGarantia, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM SCA_CAD_TIPO_GARANTIA WHERE ID_TIPO_GARANTIA = :IdTipoGarantia";
			try
			{
				// Only IdTipoGarantia is set on the model used as parameter source, which is the
				// only value the DELETE needs.
				var result = DbContext.Execute(sql, new ScaCadTipoGarantiaModel { IdTipoGarantia = IdTipoGarantia }, transaction);
				if (result > 0)
				{
					// The affected count goes into the message, so one deleted row reads "1
					// registro(s) excluído(s) com sucesso".
					return result + " registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception err)
			{
				// Unlike the update's status 500 path, this uses the three-argument
				// BeltaroException overload with status 412, prefixing the table name to the full
				// exception text.
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_CAD_TIPO_GARANTIA'." + err.ToString(), null, 412);
			}
		}

		/// <summary>
		/// Returns SQL text without running it. SITUACAO 'A' becomes 'Ativo', and every other
		/// value, including null, falls to the ELSE branch and becomes 'Inativo'.
		/// </summary>
		public string SelRegistroScaCadTipoGarantia()
		{
			return @"SELECT
						COD_TIPO_GARANTIA CodTipoGarantia,
						DESCRICAO Descricao,
					CASE SITUACAO
						WHEN 'A' THEN 'Ativo'
						ELSE 'Inativo'
					END AS TEXTO_SITUACAO
					FROM
						SCA_CAD_TIPO_GARANTIA
					";
		}

		/// <summary>
		/// Returns the code back when a row with that code exists, so a caller can test for
		/// existence by comparing the result with its input.
		/// </summary>
		public string PesquisaCodTipoGarantia(string codTipoGarantia, IDbTransaction transaction = null)
		{
			var sql = @"SELECT COD_TIPO_GARANTIA CodTipoGarantia
					FROM SCA_CAD_TIPO_GARANTIA sctg  
					WHERE COD_TIPO_GARANTIA = :codTipoGarantia";

			return DbContext.ExecuteScalar<string>(sql, new { codTipoGarantia }, transaction);
		}
	}
}
