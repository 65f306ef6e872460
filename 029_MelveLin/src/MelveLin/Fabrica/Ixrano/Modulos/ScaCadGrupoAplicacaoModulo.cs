/*
 * Manages the SCA_CAD_GRUPO_APLICACAO table of application groups, which have a numeric
 * ID_GRUPO_APLICACAO and a text COD_GRUPO_APLICACAO. A group can be read in full by id or by code,
 * and the id can be fetched for a given code. A duplicate check counts rows sharing a code,
 * optionally leaving out one id so a record being edited does not clash with itself. Inserts take
 * their id from FuncoesGerais.BuscaProximoNumero plus one. Updates match on the original id and
 * rethrow database errors as BeltaroException. SelGruposSkillAplicacao configures and runs a
 * SelRegistro selection over the groups and returns it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaCadGrupoAplicacaoModulo : BaseModulo
    {
		public ScaCadGrupoAplicacaoModulo() : this(default(IMelveLinDbContext)) { }

		/// <summary>
		/// Used only when creating records, to compute the next ID_GRUPO_APLICACAO.
		/// </summary>
		private readonly FuncoesGerais funcoes = new FuncoesGerais();



		public ScaCadGrupoAplicacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }



		#region Métodos Get

		public List<ScaCadGrupoAplicacaoModel> ObterListaScaCadGrupoAplicacao(IDbTransaction transaction = null)
       {
			string sql = @"SELECT ID_GRUPO_APLICACAO IdGrupoAplicacao,
					COD_GRUPO_APLICACAO CodGrupoAplicacao,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao FROM SCA_CAD_GRUPO_APLICACAO ";
			return DbContext.ObterLista<ScaCadGrupoAplicacaoModel>(sql, new { }, transaction);
       }

        public ScaCadGrupoAplicacaoModel ObterRegistroScaCadGrupoAplicacao(ScaCadGrupoAplicacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
			string sql = @"SELECT ID_GRUPO_APLICACAO IdGrupoAplicacao,
					COD_GRUPO_APLICACAO CodGrupoAplicacao,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao FROM SCA_CAD_GRUPO_APLICACAO WHERE ID_GRUPO_APLICACAO = :IdGrupoAplicacao";

			return DbContext.Obter<ScaCadGrupoAplicacaoModel>(sql, identificadorRegistro, transaction);
        }

		/// <summary>
		/// This overload looks a group up by its text code instead of its id. The anonymous
		/// property name must match :codGrupoAplicacao.
		/// </summary>
		public ScaCadGrupoAplicacaoModel ObterRegistroScaCadGrupoAplicacao(string codGrupoAplicacao, IDbTransaction transaction = null)
		{
			string sql = @"SELECT ID_GRUPO_APLICACAO IdGrupoAplicacao,
							   COD_GRUPO_APLICACAO CodGrupoAplicacao,
							   DESCRICAO Descricao,
							   SITUACAO Situacao,
							   DTA_INATIVACAO DtaInativacao 
					    FROM SCA_CAD_GRUPO_APLICACAO 
					    WHERE COD_GRUPO_APLICACAO = :codGrupoAplicacao";

			return DbContext.Obter<ScaCadGrupoAplicacaoModel>(sql, new { codGrupoAplicacao = codGrupoAplicacao }, transaction);
		}

		/// <summary>
		/// Resolves a text code to the numeric id. The result for an unknown code depends on how
		/// ExecuteScalar handles an empty result.
		/// </summary>
		public int ObterIdGrupoAplicacao(string codGrupoAplicacao, IDbTransaction transaction = null)
		{
            string sql = @"SELECT ID_GRUPO_APLICACAO IdGrupoAplicacao
                          FROM SCA_CAD_GRUPO_APLICACAO
                         WHERE COD_GRUPO_APLICACAO = :codGrupoAplicacao";

            return DbContext.ExecuteScalar<int>(sql, new { codGrupoAplicacao = codGrupoAplicacao }, transaction);
		}

		/// <summary>
		/// Retorna se o CodGrupoAplicacao informada como parâmetro existe na base de dados ( e diferente de idGrupoAplicacao)
		/// </summary>
		public bool VerificaTemDuplicidadeCodGrupoAplicacao(string codGrupoAplicacao, int idGrupoAplicacao = 0, IDbTransaction transaction = null)
        {
            // COUNT(1) always returns one row, so the scalar is a plain count and is zero when
            // nothing matches.
            string sql = @"SELECT COUNT(1) qtde
                             FROM SCA_CAD_GRUPO_APLICACAO
                            WHERE COD_GRUPO_APLICACAO = :codGrupoAplicacao";

            int qtde;
            // An id of zero or less means a new record, so every row with the code counts. A
            // positive id leaves that row out. For example, with code "G1" held only by id 5, the
            // call ("G1", 5) counts 0 and returns false, while ("G1") counts 1 and returns true.
            if (idGrupoAplicacao > 0)
            {
                // The leading space is needed because the base SQL ends right after the
                // :codGrupoAplicacao placeholder.
                sql += " and ID_GRUPO_APLICACAO <> :idGrupoAplicacao";
                qtde = DbContext.ExecuteScalar<int>(sql, new { codGrupoAplicacao, idGrupoAplicacao }, transaction);
            }
            else
			{
                qtde = DbContext.ExecuteScalar<int>(sql, new { codGrupoAplicacao = codGrupoAplicacao }, transaction);
            }

            return qtde > 0;
        }

        #endregion

        #region Métodos Execute
        public string CriaRegistroScaCadGrupoAplicacao(ScaCadGrupoAplicacaoModel registro, IDbTransaction transaction = null)
        {
			string sql = @"INSERT INTO SCA_CAD_GRUPO_APLICACAO (ID_GRUPO_APLICACAO,
					COD_GRUPO_APLICACAO,
					DESCRICAO,
					SITUACAO,
					DTA_INATIVACAO) VALUES (:IdGrupoAplicacao,
					:CodGrupoAplicacao,
					:Descricao,
					:Situacao,
					:DtaInativacao)";

			// The model's IdGrupoAplicacao is replaced before the insert with one more than
			// BuscaProximoNumero's result; for example, a returned 7 gives 8.
			registro.IdGrupoAplicacao = funcoes.BuscaProximoNumero(1, 1, "SCA_CAD_GRUPO_APLICACAO", "ID_GRUPO_APLICACAO", 1, "", 0) + 1;

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        public string AlteraRegistroScaCadGrupoAplicacao(ScaCadGrupoAplicacaoModel registro, ScaCadGrupoAplicacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
			// Matching on :OriginalIdGrupoAplicacao while setting :IdGrupoAplicacao lets the
			// update move the row to a new id.
			string sql = @"UPDATE SCA_CAD_GRUPO_APLICACAO SET ID_GRUPO_APLICACAO = :IdGrupoAplicacao,
					COD_GRUPO_APLICACAO = :CodGrupoAplicacao,
					DESCRICAO = :Descricao,
					SITUACAO = :Situacao,
					DTA_INATIVACAO = :DtaInativacao WHERE ID_GRUPO_APLICACAO = :OriginalIdGrupoAplicacao";
			try
			{
				if (DbContext.Execute(sql, new ScaCadGrupoAplicacaoUpdateModel(registro, identificadorRegistro), transaction) > 0)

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
				// The two literals are joined with no space between the first sentence and
				// "Verifique", and the full text of the caught exception is appended at the end.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CAD_GRUPO_APLICACAO'." +
					"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
			}
		}
		#endregion

		#region Métodos SEL

		/// <summary>
		/// Builds a single-choice selection over every application group and returns the
		/// SelRegistro after execute() has run.
		/// </summary>
		public SelRegistro SelGruposSkillAplicacao(BuscaSelRegistro selGrupos)
		{
			SelRegistro selRegistro = new();

			// The key and description names match the first two of the three column headers set
			// below.
			selRegistro.fCampoChave = "Codigo";
			selRegistro.fCampoDescricao = "Descrição";
			selRegistro.fChaveTipoString = false;
			selRegistro.fSeparadorCampo = ".";
			selRegistro.fSeparadorRegistro = ",";
			selRegistro.Colunas = new string[] { "Codigo", "Descrição", "Situação" };
			// The query returns three columns in the same order as the Colunas headers, with
			// status shown as 'Ativo' or 'Inativo' and rows sorted by code.
			selRegistro.fCommandText = @"select COD_GRUPO_APLICACAO CodGrupoAplicacao, DESCRICAO Descricao,
												 case when SITUACAO = 'A' then 
														 'Ativo'
													  else 
														 'Inativo'
												 end Situacao 
                                         from SCA_CAD_GRUPO_APLICACAO
                                        order by COD_GRUPO_APLICACAO";
			selRegistro.fMultiplaEscolha = false;
			// The caller's Selecionados from the request object is passed through unchanged.
			selRegistro.fSelecionados = selGrupos.Selecionados;
			// Runs only after every setting above has been assigned, and the same configured
			// object is returned to the caller.
			selRegistro.execute();

			return selRegistro;
		}
		#endregion
	}
}
