/*
 * Reads, inserts, updates and deletes rows of PEC_INTEGRACOES_ML through the shared DbContext. The
 * column aliases in each SELECT map the columns onto PecIntegracoesMlModel properties, and the
 * :Name placeholders take their values from the properties of the object passed with each query.
 * Every method accepts an optional transaction and hands it to the context, so a caller can group
 * several calls into one unit of work. Write methods report their outcome as Portuguese status
 * strings rather than row counts or ids, and update and delete rethrow any failure as
 * BeltaroException with code 412.
 */
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;


namespace MelveLin.Data.Modulos.Ecommerce
{
	public class PecIntegracoesMlModulo: BaseModulo
	{

		#region Construtor
		public PecIntegracoesMlModulo() : this(null) { }
		
		public PecIntegracoesMlModulo(IMelveLinDbContext dbContext): base(dbContext) { }
		#endregion

		#region Metodos
		/// <summary>
		/// Returns all rows, unfiltered and unordered; the empty anonymous object supplies no
		/// parameters.
		/// </summary>
		public List<PecIntegracoesMlModel> ObterListaPecIntegracoesMl(IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						ID_INT_ML IdIntMl,
						ID_INTEGRACAO IdIntegracao,
						ID_APLICACAO IdAplicacao,
						CHAVE_SECRETA ChaveSecreta,
						CODE_TG CodeTg,
						ACCESS_TOKEN AccessToken,
						DTA_ULTIMO_REFRESH DtaUltimoRefresh,
						URL_REDIRECT UrlRedirect,
						URL_AUTH UrlAuth,
						URL_BARRAMENTO UrlBarramento,
						URL_BARRAMENTO_URL_CONECTOR UrlBarramentoUrlConector
					FROM PEC_INTEGRACOES_ML";

			return DbContext.ObterLista<PecIntegracoesMlModel>(query, new { }, transaction);
			
		}

		public PecIntegracoesMlModel ObterRegistroPecIntegracoesMl(PecIntegracoesMlBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						ID_INT_ML IdIntMl,
						ID_INTEGRACAO IdIntegracao,
						ID_APLICACAO IdAplicacao,
						CHAVE_SECRETA ChaveSecreta,
						CODE_TG CodeTg,
						ACCESS_TOKEN AccessToken,
						DTA_ULTIMO_REFRESH DtaUltimoRefresh,
						URL_REDIRECT UrlRedirect,
						URL_AUTH UrlAuth,
						URL_BARRAMENTO UrlBarramento,
						URL_BARRAMENTO_URL_CONECTOR UrlBarramentoUrlConector
					FROM PEC_INTEGRACOES_ML 
					WHERE ";
			// The lookup key depends on IdIntegracao: with IdIntegracao = 5 the query filters on
			// ID_INTEGRACAO and IdIntMl is ignored, while with IdIntegracao = 0 or negative it
			// falls back to ID_INT_ML.
			if (identificadorRegistro.IdIntegracao > 0)
			{
				query += " ID_INTEGRACAO = :IdIntegracao ";
			} 
			else 
			{
				query += " ID_INT_ML = :IdIntMl ";
			}

			// The same identifier object binds both possible placeholders, so only the branch
			// chosen above decides which of its properties is used.
			return DbContext.Obter<PecIntegracoesMlModel>(query, identificadorRegistro, transaction);
		}

		public string CriaRegistroPecIntegracoesMl(PecIntegracoesMlModel registro, IDbTransaction transaction = null)
		{
			var query = @"INSERT INTO PEC_INTEGRACOES_ML (
					ID_INT_ML,
					ID_INTEGRACAO,
					ID_APLICACAO,
					CHAVE_SECRETA,
					CODE_TG,
					ACCESS_TOKEN,
					DTA_ULTIMO_REFRESH,
					URL_REDIRECT,
					URL_AUTH,
					URL_BARRAMENTO,
					URL_BARRAMENTO_URL_CONECTOR)
					VALUES (
					:IdIntMl,
					:IdIntegracao,
					:IdAplicacao,
					:ChaveSecreta,
					:CodeTg,
					:AccessToken,
					:DtaUltimoRefresh,
					:UrlRedirect,
					:UrlAuth,
					:UrlBarramento,
					:UrlBarramentoUrlConector)";
			// Any IdIntMl the caller set is overwritten with the next number for ID_INT_ML before
			// the insert runs. This call is outside a try block, so its errors reach the caller
			// unwrapped.
			registro.IdIntMl = new FuncoesGerais(DbContext).BuscaProximoNumero("PEC_INTEGRACOES_ML", "ID_INT_ML");
			// Only the status message is returned, not the generated id.
			return DbContext.Execute(query, registro, transaction) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
		}

		public string AlteraRegistroPecIntegracoesMl(PecIntegracoesMlModel registro, PecIntegracoesMlBaseModel identificadorRegistro, IDbTransaction transaction = null) 
		{ 
			// ID_INT_ML is rewritten from registro, so an update can change the key; the row is
			// located by :OriginalIdIntMl instead.
			var query = @"UPDATE PEC_INTEGRACOES_ML SET 
						ID_INT_ML = :IdIntMl,
						ID_INTEGRACAO = :IdIntegracao,
						ID_APLICACAO = :IdAplicacao,
						CHAVE_SECRETA = :ChaveSecreta,
						CODE_TG = :CodeTg,
						ACCESS_TOKEN = :AccessToken,
						DTA_ULTIMO_REFRESH = :DtaUltimoRefresh,
						URL_REDIRECT = :UrlRedirect,
						URL_AUTH = :UrlAuth,
						URL_BARRAMENTO = :UrlBarramento,
						URL_BARRAMENTO_URL_CONECTOR = :UrlBarramentoUrlConector
					WHERE
						ID_INT_ML = :OriginalIdIntMl";
			try
			{
				// The parameter object is built from both the new values and the identifier,
				// because the WHERE clause needs OriginalIdIntMl in addition to registro's fields.
				var linhasAfetadas = DbContext.Execute(query, new PecIntegracoesMlUpdateModel(registro, identificadorRegistro), transaction);
				return linhasAfetadas > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";

			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'PEC_INTEGRACOES_ML'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex}", "", null, 412, "", null);
			} 
		}

		public string ExcluiRegistroPecIntegracoesMl(int IdIntMl, IDbTransaction transaction = null)
		{
			var query = @"DELETE FROM PEC_INTEGRACOES_ML WHERE ID_INT_ML = :IdIntMl";
			try
			{
				// Only IdIntMl is set on the model; the DELETE reads no other property.
				var linhasAfetadas = DbContext.Execute(query, new PecIntegracoesMlModel { IdIntMl = IdIntMl }, transaction);
				return linhasAfetadas > 0 ? $"{linhasAfetadas} registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";

			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'PEC_INTEGRACOES_ML'.{ex}", null, 412, "", null);
			}
		}

		#endregion

	}
}
