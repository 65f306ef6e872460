/*
 * Reads and maintains integration configuration rows in PEC_INTEGRACOES, identified by
 * ID_INTEGRACAO and scoped by company and branch. The list methods each select a different subset
 * of columns: ID and name for pick lists, the full configuration, or the ID, company, branch and
 * name. Creation takes the next identifier from FuncoesGerais.BuscaProximoNumero before inserting,
 * while update and delete find the row by ID and wrap database failures in BeltaroException. The
 * Ecommerce region returns the distinct connector URLs of rows marked active.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class PecIntegracoesModulo : BaseModulo
    {
        /// <summary>
        /// Assigned only in the constructor that takes a context.
        /// </summary>
        FuncoesGerais FuncoesGerais;
        public PecIntegracoesModulo() { }
        public PecIntegracoesModulo(IMelveLinDbContext dbContext) : base(dbContext) 
        { 
            FuncoesGerais = new FuncoesGerais(DbContext);
        }

        /// <summary>
        /// The company is checked first, so when both values are zero only the company message is
        /// thrown.
        /// </summary>
        public List<ObterIntegracoesResponseModel> ObterIntegracoes(ObterIntegracoesRequestModel filtro, IDbTransaction dbTransaction = null, bool addModelVazio = false)
        {
            if (filtro.Empresa == 0)
                throw new BeltaroException("Nenhuma Empresa informada!");
            else if (filtro.Revenda == 0)
                throw new BeltaroException("Nenhuma revenda informada!");

            var sql = @"SELECT ID_INTEGRACAO Id,INTEGRACAO NomeIntegracao
                            FROM PEC_INTEGRACOES
                            WHERE EMPRESA = :Empresa
	                            AND REVENDA = :Revenda";

            var lista = new List<ObterIntegracoesResponseModel>();

            // The empty entry, with a null Id and a null name, goes in first, ahead of all query
            // results.
            if (addModelVazio)
                lista.Add(new ObterIntegracoesResponseModel()
                {
                    Id = null,
                    NomeIntegracao = null
                });

            // filtro supplies :Empresa and :Revenda; there is no ORDER BY here, unlike the lookup
            // query below.
            lista.AddRange(DbContext.ObterLista<ObterIntegracoesResponseModel>(sql, filtro, dbTransaction));

            return lista;
        }


        /// <summary>
        /// Returns ID and name pairs for one company and branch, sorted alphabetically by
        /// integration name.
        /// </summary>
        public List<DTO.Models.Pecas.PecIntegracoesLoockUpModel> ObterListaLookUpIntegracoes(int empresa, int revenda)
        {
            string sql = @"SELECT
	                                ppi.ID_INTEGRACAO IdIntegracao,
	                                ppi.INTEGRACAO Integracao
                                FROM
	                                PEC_INTEGRACOES ppi
                                WHERE
	                                ppi.EMPRESA = :Empresa
	                                AND ppi.REVENDA = :Revenda
                                ORDER BY
	                                ppi.INTEGRACAO";

            return DbContext.ObterLista<DTO.Models.Pecas.PecIntegracoesLoockUpModel>(sql, new { empresa, revenda });
        }

        /// <summary>
        /// Returns every integration of every company with no filter, including the API credential
        /// columns; URL_CONECTOR is not selected here, unlike in ObterRegistroPecIntegracoes.
        /// </summary>
        public List<DTO.Models.Ecommerce.PecIntegracoesModel> ObterListaPecIntegracoes(IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						ID_INTEGRACAO IdIntegracao,
						EMPRESA Empresa,
						REVENDA Revenda,
						INTEGRACAO Integracao,
						APPLICATION_ID ApplicationId,
						SOURCE_APPLICATION_ID SourceApplicationId,
						PATH_API PathApi,
						USER_API UserApi,
						PASSWORD_API PasswordApi,
						VISIBILITY_TIMEOUT VisibilityTimeout,
						INTEGRATION_TYPE IntegrationType,
						ACTIVE Active,
						TYPE_INTEGRATION TypeIntegration,
						SKU_EMP_REV SkuEmpRev,
						SKU_ITEM_INTERNO SkuItemInterno,
						CONFIGURACOES Configuracoes
					FROM PEC_INTEGRACOES";
            return DbContext.ObterLista<DTO.Models.Ecommerce.PecIntegracoesModel>(sql, new { }, transaction);
        }

        public List<DTO.Responses.Ecommerce.IntegracoesNomeResponse> ObterListaPecIntegracoesNome(DTO.Requests.Ecommerce.IntegracoesNomeRequest request, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						ID_INTEGRACAO IdIntegracao,
						INTEGRACAO Integracao
					FROM PEC_INTEGRACOES";

            // The filter is added only when Empresa is positive, and Revenda has no check of its
            // own; with Empresa 0, every company's integrations are returned and Revenda is not
            // used.
            if (request.Empresa > 0)
            {
                sql += @" WHERE EMPRESA = :Empresa 
						     and REVENDA = :Revenda";
                return DbContext.ObterLista<DTO.Responses.Ecommerce.IntegracoesNomeResponse>(sql, new { request.Empresa, request.Revenda }, transaction);
            }
            return DbContext.ObterLista<DTO.Responses.Ecommerce.IntegracoesNomeResponse>(sql, new { }, transaction);
        }

        public List<DTO.Models.Ecommerce.PecIntegracoesModel> ObterListaPecIntegracoesAtivas(int? empresa, int? revenda, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						ID_INTEGRACAO IdIntegracao,
						EMPRESA Empresa,
						REVENDA Revenda,
						INTEGRACAO Integracao
					FROM PEC_INTEGRACOES";

            // Filtering depends only on empresa being non-null; if revenda is null while empresa
            // is set, REVENDA = NULL matches no row under SQL comparison rules.
            if (empresa != null)
            {
                sql += @" WHERE EMPRESA = :empresa 
						     and REVENDA = :revenda";
                return DbContext.ObterLista<DTO.Models.Ecommerce.PecIntegracoesModel>(sql, new { empresa, revenda }, transaction);
            }
            return DbContext.ObterLista<DTO.Models.Ecommerce.PecIntegracoesModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Looks up a single row by ID only and, unlike the list queries, also returns
        /// URL_CONECTOR.
        /// </summary>
        public DTO.Models.Ecommerce.PecIntegracoesModel ObterRegistroPecIntegracoes(DTO.Models.Ecommerce.PecIntegracoesBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						ID_INTEGRACAO IdIntegracao,
						EMPRESA Empresa,
						REVENDA Revenda,
						INTEGRACAO Integracao,
						APPLICATION_ID ApplicationId,
						SOURCE_APPLICATION_ID SourceApplicationId,
						PATH_API PathApi,
						USER_API UserApi,
						PASSWORD_API PasswordApi,
						VISIBILITY_TIMEOUT VisibilityTimeout,
						INTEGRATION_TYPE IntegrationType,
						ACTIVE Active,
						TYPE_INTEGRATION TypeIntegration,
						SKU_EMP_REV SkuEmpRev,
						SKU_ITEM_INTERNO SkuItemInterno,
						CONFIGURACOES Configuracoes,
                        URL_CONECTOR UrlConector
					FROM PEC_INTEGRACOES 
					WHERE 
						ID_INTEGRACAO = :IdIntegracao";
            return DbContext.Obter<DTO.Models.Ecommerce.PecIntegracoesModel>(sql, identificadorRegistro, transaction);
        }
        public string CriaRegistroPecIntegracoes(DTO.Models.Ecommerce.PecIntegracoesModel registro, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO PEC_INTEGRACOES (
					ID_INTEGRACAO,
					EMPRESA,
					REVENDA,
					INTEGRACAO,
					APPLICATION_ID,
					SOURCE_APPLICATION_ID,
					PATH_API,
					USER_API,
					PASSWORD_API,
					VISIBILITY_TIMEOUT,
					INTEGRATION_TYPE,
					ACTIVE,
					TYPE_INTEGRATION,
					SKU_EMP_REV,
					SKU_ITEM_INTERNO,
					CONFIGURACOES)
					VALUES (
					:IdIntegracao,
					:Empresa,
					:Revenda,
					:Integracao,
					:ApplicationId,
					:SourceApplicationId,
					:PathApi,
					:UserApi,
					:PasswordApi,
					:VisibilityTimeout,
					:IntegrationType,
					:Active,
					:TypeIntegration,
					:SkuEmpRev,
					:SkuItemInterno,
					:Configuracoes)";
            // Any IdIntegracao set by the caller is overwritten with the next number for this
            // company, branch, table and column, and because registro is changed in place the
            // caller sees the new ID. This lookup runs without the transaction argument.
            registro.IdIntegracao = new FuncoesGerais(DbContext).BuscaProximoNumero(registro.Empresa, registro.Revenda, "PEC_INTEGRACOES", "ID_INTEGRACAO");
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }

        public string AlteraRegistroPecIntegracoes(DTO.Models.Ecommerce.PecIntegracoesModel registro, DTO.Models.Ecommerce.PecIntegracoesBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // SET also rewrites ID_INTEGRACAO, so an update can renumber a row; the row is found
            // by OriginalIdIntegracao. Neither this update nor the insert writes URL_CONECTOR.
            string sql = @"UPDATE PEC_INTEGRACOES SET 
						ID_INTEGRACAO = :IdIntegracao,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						INTEGRACAO = :Integracao,
						APPLICATION_ID = :ApplicationId,
						SOURCE_APPLICATION_ID = :SourceApplicationId,
						PATH_API = :PathApi,
						USER_API = :UserApi,
						PASSWORD_API = :PasswordApi,
						VISIBILITY_TIMEOUT = :VisibilityTimeout,
						INTEGRATION_TYPE = :IntegrationType,
						ACTIVE = :Active,
						TYPE_INTEGRATION = :TypeIntegration,
						SKU_EMP_REV = :SkuEmpRev,
						SKU_ITEM_INTERNO = :SkuItemInterno,
						CONFIGURACOES = :Configuracoes
					WHERE
						ID_INTEGRACAO = :OriginalIdIntegracao";

            var objeto = new DTO.Models.Ecommerce.PecIntegracoesUpdateModel(registro, identificadorRegistro);

            try
            {
                if (DbContext.Execute(sql, objeto, transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                return "Nenhum registro foi atualizado";
            }
            catch (System.Exception error)
            {
                // Wraps the failure with the full original exception text, an empty second
                // argument and null status code and source.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'pec_integracoes'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + error.ToString(), "", statusCode: null, source: null);
            }
        }

        public string ExcluiRegistroPecIntegracoes(int IdIntegracao, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM PEC_INTEGRACOES WHERE ID_INTEGRACAO = :IdIntegracao";
            try
            {
                int r = DbContext.Execute(sql, new { IdIntegracao }, transaction);
                if (r > 0)
                {
                    // The message includes the number of rows deleted.
                    return r + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (System.Exception error)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'pec_integracoes'." + error.ToString());
            }
        }
        #region Ecommerce
        /// <summary>
        /// DISTINCT collapses active integrations that share a connector URL into one entry, and
        /// only rows whose ACTIVE value equals 'S' are included.
        /// </summary>
        public List<string> OtberListaUrlIntegracaoEcommerceAtiva(IDbTransaction transaction = null)
        {
            var sql = @"SELECT DISTINCT URL_CONECTOR FROM PEC_INTEGRACOES WHERE ACTIVE = 'S'";
            return DbContext.ObterLista<string>(sql, new { }, transaction);
        }
        #endregion
    }
}
