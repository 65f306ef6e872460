/*
 * Reads, inserts, updates and deletes the links between a kit and an e-commerce integration, which
 * are stored in PEC_KITS_INTEGRADOS and joined to PEC_INTEGRACOES. Each method first checks its
 * required keys and throws BeltaroException with status 412 when any of them is zero. It then
 * sends one parameterized command through the DbContext it inherits, passing the caller's
 * transaction along. The request model itself supplies the parameter values. The insert and update
 * methods write server-generated values (a new id and DtaAlteracao) back into that request object
 * before they run. When a command affects no rows, the method turns that into the same 412
 * exception instead of returning quietly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Pecas >> Modulos >> PecKitsIntegradosModulo
    /// </summary>
    public class PecKitsIntegradosModulo : BaseModulo
    {
        /// <summary>
        /// Set only by the constructor that takes a DbContext; the insert uses it to generate the
        /// next id.
        /// </summary>
        private FuncoesGerais FuncoesGerais;

        public PecKitsIntegradosModulo() : base() { }
        public PecKitsIntegradosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built on the same DbContext so that id generation shares the module's connection.
            FuncoesGerais = new FuncoesGerais(DbContext);
        }

        /// <summary>
        /// Buscar pelos registros da tabela PEC_KITS_INTEGRADOS com base nos parâmetros de filtro: EMPRESA e KIT
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="dbTransaction"></param>
        /// <returns></returns>
        public List<ObterIntegracaoEcommerceKitResponseModel> ObterIntegracaoEcommerceKit(
            ObterIntegracaoEcommerceKitRequestModel filtro,
            IDbTransaction dbTransaction = null)
        {
            // The three checks run in order, so a request that lacks both Empresa and Kit reports
            // only the missing Empresa.
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", statusCode: 412);
            }

            if (filtro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", statusCode: 412);
            }

            if (filtro.Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", statusCode: 412);
            }

            // The Revenda filter sits in the INNER JOIN and not in the WHERE clause. A kit linked
            // to an integration that belongs to another revenda is therefore left out of the
            // result entirely.
            var query =
                @"SELECT pki.ID_KIT_INTEGRADO IdKitIntegrado
	                            ,pki.INTEGRACAO Integracao
	                            ,pki.INTEGRADO Integrado
	                            ,pki.KIT Kit
	                            ,pki.EMPRESA Empresa
	                            ,pi.INTEGRACAO NomeIntegracao
                            FROM PEC_KITS_INTEGRADOS pki
                            INNER JOIN PEC_INTEGRACOES pi ON (
		                            pi.EMPRESA = pki.EMPRESA
		                            AND pi.ID_INTEGRACAO = pki.INTEGRACAO 
                                    AND pi.REVENDA = :Revenda
		                            )
                            WHERE pki.EMPRESA = :Empresa
	                            AND pki.KIT = :Kit
                            ORDER BY pKi.INTEGRACAO ASC";

            // Each :Name placeholder is read from the property of the same name on filtro.
            var retorno = DbContext.ObterLista<ObterIntegracaoEcommerceKitResponseModel>(
                sqlCommand: query,
                parameters: filtro,
                transaction: dbTransaction);

            // An empty result gives the caller an empty list, while the single-record lookup below
            // throws when it finds nothing.
            if (retorno.Count == 0)
            {
                return new List<ObterIntegracaoEcommerceKitResponseModel>();
            }

            return retorno;
        }

        /// <summary>
        /// Same query as the list lookup, narrowed to one link by IdKitIntegrado. Empresa, Kit and
        /// Revenda must all still match that id.
        /// </summary>
        public GetIntegracaoEcommerceKitResponseModel GetIntegracaoEcommerceKit(
            GetIntegracaoEcommerceKitRequestModel filtro,
            IDbTransaction dbTransaction = null)
        {
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", statusCode: 412);
            }

            if (filtro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", statusCode: 412);
            }

            if (filtro.Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", statusCode: 412);
            }

            // A fourth required key applies here because the caller asks for exactly one row.
            if (filtro.IdKitIntegrado == 0)
            {
                throw new BeltaroException("Nenhum Id Kit de Integração informado!", statusCode: 412);
            }

            var query =
                @"SELECT pki.ID_KIT_INTEGRADO IdKitIntegrado
	                            ,pki.INTEGRACAO Integracao
	                            ,pki.INTEGRADO Integrado
	                            ,pki.KIT Kit
	                            ,pki.EMPRESA Empresa
	                            ,pi.INTEGRACAO NomeIntegracao
                            FROM PEC_KITS_INTEGRADOS pki
                            INNER JOIN PEC_INTEGRACOES pi ON (
		                            pi.EMPRESA = pki.EMPRESA
		                            AND pi.ID_INTEGRACAO = pki.INTEGRACAO 
                                    AND pi.REVENDA = :Revenda
		                            )
                            WHERE pki.EMPRESA = :Empresa
	                            AND pki.KIT = :Kit
                                AND pki.ID_KIT_INTEGRADO = :IdKitIntegrado
                            ORDER BY pKi.INTEGRACAO ASC";

            var retorno = DbContext.Obter<GetIntegracaoEcommerceKitResponseModel>(
                sqlCommand: query,
                parameters: filtro,
                dbTransaction: dbTransaction);

            // A missing match becomes a 412 error and not a null return, so callers never need to
            // check for null.
            if (retorno == null)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", statusCode: 412);
            }

            return retorno;
        }

        /// <summary>
        /// Inseri um novo registro na tabela PEC_KITS_INTEGRADOS.
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="dbTransaction"></param>
        /// <returns></returns>
        public string InserirIntegracaoEcommerceKit(
            InserirIntegracaoEcommerceKitRequestModel filtro,
            IDbTransaction dbTransaction = null)
        {
            // Only Empresa and Kit are checked. Integracao and Integrado are inserted exactly as
            // the caller sent them.
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", statusCode: 412);
            }

            if (filtro.Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", statusCode: 412);
            }

            // The new key is requested for the PEC_KITS_INTEGRADOS.ID_KIT_INTEGRADO column within
            // the caller's transaction. It is stored on filtro so that the INSERT can bind it as
            // :IdKitIntegrado. The cast assumes the result fits in an int.
            filtro.IdKitIntegrado = (int)FuncoesGerais.BuscaProximoNumeroTran(1, 1, "PEC_KITS_INTEGRADOS", "ID_KIT_INTEGRADO", Conexao: dbTransaction);
            // Uses the server's local clock; any DtaAlteracao the caller sent is overwritten.
            filtro.DtaAlteracao = DateTime.Now;

            var query =
                @"INSERT INTO PEC_KITS_INTEGRADOS (ID_KIT_INTEGRADO
	                            ,EMPRESA
	                            ,INTEGRACAO
	                            ,KIT
	                            ,INTEGRADO
	                            ,DTA_ALTERACAO)
                            VALUES (:IdKitIntegrado
	                            ,:Empresa
	                            ,:Integracao
	                            ,:Kit
	                            ,:Integrado
	                            ,:DtaAlteracao)";

            var retorno = DbContext.ExecuteCommand(
                    query,
                    filtro,
                    dbTransaction);

            // A result of zero affected rows is reported as a 412 error.
            if (retorno == 0)
            {
                throw new BeltaroException("Erro ao cadastrar um registro.", statusCode: 412);
            }

            return $"{"Kit/Integrador"} inserido(a) com sucesso!";
        }

        /// <summary>
        /// Atualizar registro(s) da tabela PEC_KITS_INTEGRADOS com base nos campos ID_KIT_INTEGRADO, KIT e EMPRESA.
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="dbTransaction"></param>
        /// <returns></returns>
        public string AlterarIntegracaoEcommerceKit(
            AlterarIntegracaoEcommerceKitRequestModel filtro,
            IDbTransaction dbTransaction = null)
        {
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", statusCode: 412);
            }

            if (filtro.Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", statusCode: 412);
            }

            if (filtro.IdKitIntegrado == 0)
            {
                throw new BeltaroException("Nenhum Id Kit de Integração informado!", statusCode: 412);
            }

            // The timestamp is written onto the request before binding, just as the insert does.
            filtro.DtaAlteracao = DateTime.Now;

            // Only INTEGRACAO, INTEGRADO and DTA_ALTERACAO change. For a row to be updated, its
            // id, kit and empresa must all match. For example, id 7 with the wrong kit updates
            // nothing and throws below.
            var query =
                @"UPDATE PEC_KITS_INTEGRADOS
                                SET INTEGRACAO = :Integracao, INTEGRADO = :Integrado, DTA_ALTERACAO = :DtaAlteracao
                                WHERE ID_KIT_INTEGRADO = :IdKitIntegrado
	                                AND KIT = :Kit
	                                AND EMPRESA = :Empresa";

            var retorno = DbContext.ExecuteCommand(
                    query,
                    filtro,
                    dbTransaction);

            if (retorno == 0)
            {
                throw new BeltaroException("Erro ao atualizar um registro.", statusCode: 412);
            }

            return $"{"Kit/Integrador"} alterado com sucesso!";
        }

        /// <summary>
        /// Deleta um registro da tabela de PEC_KITS_INTEGRADOS. Usando como referência as colunas EMPRESA e ID_KIT_INTEGRADO.
        /// </summary>
        public string DeleteIntegracaoEcommerceKit(
            DeleteIntegracaoEcommerceKitRequestModel filtro,
            IDbTransaction dbTransaction = null)
        {
            // Unlike the update, Kit is not required: the row is found by its id and empresa
            // alone.
            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", statusCode: 412);
            }

            if (filtro.IdKitIntegrado == 0)
            {
                throw new BeltaroException("Nenhum id kit integrado informado!", statusCode: 412);
            }

            var query =
                @"DELETE
                            FROM PEC_KITS_INTEGRADOS
                            WHERE ID_KIT_INTEGRADO = :IdKitIntegrado
	                            AND EMPRESA = :Empresa";

            var retorno = DbContext.ExecuteCommand(
                query,
                filtro,
                dbTransaction);

            // Zero deleted rows, for example when the id is already gone, is reported as an error.
            if (retorno == 0)
            {
                throw new BeltaroException("Erro ao excluir  um registro.", statusCode: 412);
            }

            return "Registro excluído com sucesso";
        }

    }



}
