/*
 * Maintains the SCA_CAD_FALHAS table of failure codes through the inherited DbContext, keyed by
 * the numeric ID_FALHA and looked up by the text COD_FALHA. Reads return full models, a single
 * record by id, or the id for a given code. On insert, the new id comes from
 * FuncoesGerais.BuscaProximoNumero plus one before the row is written. Updates can change the id
 * and match on the original one, and database errors there are rethrown as BeltaroException. The
 * SEL method only returns query text, with the status translated to Ativo or Inativo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaCadFalhasModulo : BaseModulo
    {
		public ScaCadFalhasModulo() : this(default(IMelveLinDbContext)) { }

		/// <summary>
		/// Only CriaRegistroScaCadFalhas uses this helper, to obtain the next ID_FALHA.
		/// </summary>
		FuncoesGerais funcoes = new FuncoesGerais();
        public ScaCadFalhasModulo(IMelveLinDbContext dbContext) : base(dbContext) { }



		#region Métodos Get

		public List<ScaCadFalhasModel> ObterListaScaCadFalhas(IDbTransaction transaction = null)
       {
			string sql = @"SELECT 
						ID_FALHA IdFalha,
						COD_FALHA CodFalha,
						DESCRICAO Descricao,
						SITUACAO Situacao,
						DTA_INATIVACAO DtaInativacao
						FROM SCA_CAD_FALHAS";

			return DbContext.ObterLista<ScaCadFalhasModel>(sql, new { }, transaction);
       }

        public ScaCadFalhasModel ObterRegistroScaCadFalhas(ScaCadFalhasBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
			string sql = @"SELECT 
						ID_FALHA IdFalha,
						COD_FALHA CodFalha,
						DESCRICAO Descricao,
						SITUACAO Situacao,
						DTA_INATIVACAO DtaInativacao
						FROM SCA_CAD_FALHAS 
						WHERE 
						ID_FALHA = :IdFalha";

			return DbContext.Obter<ScaCadFalhasModel>(sql, identificadorRegistro, transaction);
        }

		/// <summary>
		/// Maps a text code to its numeric id, for callers that hold COD_FALHA but need ID_FALHA.
		/// </summary>
		public int ObterIdCadFalhas(string CodFalha, IDbTransaction transaction = null)
		{
			string sql = @"SELECT ID_FALHA IdFalha 
						FROM SCA_CAD_FALHAS 
						WHERE COD_FALHA = :CodFalha";

			// The anonymous property CodFalha fills the :CodFalha parameter. The value returned
			// when no row matches depends on ExecuteScalar.
			return DbContext.ExecuteScalar<int>(sql, new { CodFalha = CodFalha }, transaction);
		}

		#endregion

		#region Métodos Execute
		public string CriaRegistroScaCadFalhas(ScaCadFalhasModel registro, IDbTransaction transaction = null)
        {
			string sql = @"INSERT INTO SCA_CAD_FALHAS (
					ID_FALHA,
					COD_FALHA,
					DESCRICAO,
					SITUACAO,
					DTA_INATIVACAO)
					VALUES (
					:IdFalha,
					:CodFalha,
					:Descricao,
					:Situacao,
					:DtaInativacao)";

			// Any IdFalha already set on the incoming model is overwritten. The id is one more
			// than the value BuscaProximoNumero returns; for example, a returned 41 gives IdFalha
			// 42.
			registro.IdFalha = funcoes.BuscaProximoNumero(1, 1, "SCA_CAD_FALHAS", "ID_FALHA", 1, "", 0) + 1;

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        public string AlteraRegistroScaCadFalhas(ScaCadFalhasModel registro, ScaCadFalhasBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // SET writes :IdFalha while WHERE matches :OriginalIdFalha, so the row found by its
            // old id can be given a new one.
            string sql = @"UPDATE SCA_CAD_FALHAS SET 
						ID_FALHA = :IdFalha,
						COD_FALHA = :CodFalha,
						DESCRICAO = :Descricao,
						SITUACAO = :Situacao,
						DTA_INATIVACAO = :DtaInativacao
						WHERE
						ID_FALHA = :OriginalIdFalha";
			try
			{
				// The update model merges the new values with the identifier so both the current
				// and the original id are bound. A zero row count yields the "nothing updated"
				// text instead of an error.
				if (DbContext.Execute(sql, new ScaCadFalhasUpdateModel(registro, identificadorRegistro), transaction) > 0)

				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (Exception e)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CAD_FALHAS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
			}
		}

		#endregion

		#region Métodos SEL
		public string SelRegistroScaCadFalhas()
		{
			// SITUACAO values other than 'A', including null, come back as 'Inativo'. No ORDER BY
			// is applied, so row order is left to the database.
			string sql = @"SELECT
					COD_FALHA CodFalha,
					DESCRICAO Descricao,
					CASE SITUACAO
					WHEN 'A' THEN 'Ativo'
					ELSE 'Inativo'
					END AS Situacao
					FROM SCA_CAD_FALHAS";

			return sql;
		}

		public string PesquisaCodFalhas(string codFalhas, IDbTransaction transaction = null)
		{
			string query = @"SELECT COD_FALHA CodFalha
						FROM SCA_CAD_FALHAS
						WHERE COD_FALHA = :codFalhas";
			// When the code exists, the query echoes it back. Callers can compare the result with
			// the input to check whether COD_FALHA is already in use.
			return DbContext.ExecuteScalar<string>(query, new { codFalhas }, transaction);
		}
		#endregion
	}
}
