/*
 * Reads and writes rows of SCA_DADOS_GARANTIA_DESMEMBRA through the inherited DbContext, with one
 * method each for listing all rows, fetching one row by ID_GARANTIA_DESMEMBRA, inserting, updating
 * and deleting. Each method takes an optional IDbTransaction and passes it straight to DbContext,
 * so a caller can run several of these operations inside one transaction of its own. The insert
 * takes its key from FuncoesGerais just before executing, while update and delete wrap database
 * errors in BeltaroException. The write methods report their outcome as Portuguese status strings
 * rather than as row counts or booleans.
 */
#region using Diversos

using System;
using System.Collections.Generic;
using MelveLin.Utils;
using MelveLin.Utils.Attributes;
using System.Data;
using MelveLin.Geral;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;

#endregion

namespace MelveLin.Fabrica.Scania.Modulos
{
    /// <summary>
    /// Módulo com métodos relacionados a tabela SCA_DADOS_GARANTIA_DESMEMBRA
    /// </summary>
    public class ScaDadosGarantiaDesmembraModulo : BaseModulo
    {
        #region Construtores
        /// <summary>
        /// Construtor com parâmetros
        /// </summary>
        /// <param name="dbContext">IMelveLinDbContext</param>
        public ScaDadosGarantiaDesmembraModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Construtor vazio
        /// </summary>
        public ScaDadosGarantiaDesmembraModulo() : this(null)
        {
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Método que retorna a lista de SCA_DADOS_GARANTIA_DESMEMBRA cadastradas
        /// </summary>
        /// <param name="transaction">IDbTransaction</param>
        /// <returns>List<ScaDadosGarantiaDesmembraModel></returns>
        public List<ScaDadosGarantiaDesmembraModel> ObterListaScaDadosGarantiaDesmembra(IDbTransaction transaction = null)
        {
            // Each column is aliased to the PascalCase name used by ScaDadosGarantiaDesmembraModel
            // (QTD_DESMEMBRA as QtdDesmembra, and so on), which is how result columns line up with
            // model properties. There is no WHERE or ORDER BY, so every row comes back in whatever
            // order the database returns.
            string querySelectTable = @"SELECT ID_GARANTIA_DESMEMBRA IdGarantiaDesmembra,
                               ID_GARANTIA IdGarantia,
                               SEQUENCIA Sequencia,
                               ITEM Item,
                               QTD_DESMEMBRA QtdDesmembra,
                               NRO_RR_NOVA NroRrNova,
                               TIPO Tipo
                        FROM SCA_DADOS_GARANTIA_DESMEMBRA";

            // The empty anonymous object is passed because the query has no placeholders to bind.
            return DbContext.ObterLista<ScaDadosGarantiaDesmembraModel>(querySelectTable, new { }, transaction);
        }

        /// <summary>
        /// Método que retorna o registro de SCA_DADOS_GARANTIA_DESMEMBRA
        /// </summary>
        /// <param name="identificador">ScaDadosGarantiaDesmembraBaseModel</param>
        /// <param name="transaction">IDbTransaction</param>
        /// <returns>ScaDadosGarantiaDesmembraModel</returns>
        public ScaDadosGarantiaDesmembraModel ObterRegistroScaDadosGarantiaDesmembra(ScaDadosGarantiaDesmembraBaseModel identificador, IDbTransaction transaction = null)
        {
            // Uses the same column list and aliases as the full listing, narrowed by the
            // :IdGarantiaDesmembra placeholder; the colon prefix is the parameter style used by
            // every query in these modules.
            string querySelectRegistro = @"SELECT ID_GARANTIA_DESMEMBRA IdGarantiaDesmembra,
                               ID_GARANTIA IdGarantia,
                               SEQUENCIA Sequencia,
                               ITEM Item,
                               QTD_DESMEMBRA QtdDesmembra,
                               NRO_RR_NOVA NroRrNova,
                               TIPO Tipo
                          FROM SCA_DADOS_GARANTIA_DESMEMBRA
                         WHERE ID_GARANTIA_DESMEMBRA = :IdGarantiaDesmembra";

            // The identifier model itself is the parameter object, so its IdGarantiaDesmembra
            // property supplies :IdGarantiaDesmembra; no other property it carries is referenced
            // by the query.
            return DbContext.Obter<ScaDadosGarantiaDesmembraModel>(querySelectRegistro, identificador, transaction);
        }

        /// <summary>
        /// Método que grava registro de SCA_DADOS_GARANTIA_DESMEMBRA
        /// </summary>
        /// <param name="registro">ScaDadosGarantiaDesmembraModel</param>
        /// <param name="transaction">IDbTransaction</param>
        /// <returns>string</returns>
        public string CriaRegistroScaDadosGarantiaDesmembra(ScaDadosGarantiaDesmembraModel registro, IDbTransaction transaction = null)
        {
            // Parameter names match the model's property names, so registro is passed whole.
            // Before executing, its IdGarantiaDesmembra is overwritten with the value
            // BuscaProximoNumero returns for this table and column, so any key the caller set is
            // ignored, and the caller's object holds the assigned key afterwards. Unlike update
            // and delete, errors here are not caught and reach the caller as thrown.
            string querySelectTable = @"INSERT INTO SCA_DADOS_GARANTIA_DESMEMBRA (ID_GARANTIA_DESMEMBRA,
                                                                  ID_GARANTIA,
                                                                  SEQUENCIA,
                                                                  ITEM,
                                                                  QTD_DESMEMBRA,
                                                                  NRO_RR_NOVA,
                                                                  TIPO
                                                                 ) VALUES (
                                                                  :IdGarantiaDesmembra,
                                                                  :IdGarantia,
                                                                  :Sequencia,
                                                                  :Item,
                                                                  :QtdDesmembra,
                                                                  :NroRrNova,
                                                                  :Tipo)";
            //Gerando Id do registro que será gravado
            registro.IdGarantiaDesmembra = new FuncoesGerais().BuscaProximoNumero("SCA_DADOS_GARANTIA_DESMEMBRA", "ID_GARANTIA_DESMEMBRA");

            //Executando query de Inserção.
            if(DbContext.Execute(querySelectTable, registro, transaction: transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Método que atualiza o registro de SCA_DADOS_GARANTIA_DESMEMBRA
        /// </summary>
        /// <param name="identificadorRegistro">ScaDadosGarantiaDesmembraBaseModel</param>
        /// <param name="registro">ScaDadosGarantiaDesmembraModel</param>
        /// <param name="transaction">IDbTransaction</param>
        /// <returns>string</returns>
        public string AlteraRegistroScaDadosGarantiaDesmembra(ScaDadosGarantiaDesmembraBaseModel identificadorRegistro, ScaDadosGarantiaDesmembraModel registro, IDbTransaction transaction = null)
        {
            // ID_GARANTIA_DESMEMBRA is itself in the SET list, so an update can change a row's
            // key: the new values come from registro, while the row to change is found through
            // :OriginalIdGarantiaDesmembra, which the ScaDadosGarantiaDesmembraUpdateModel built
            // from both arguments must supply. When the two ids are equal, the key stays as it is.
            string queryUpdateRegistro = @"UPDATE SCA_DADOS_GARANTIA_DESMEMBRA SET ID_GARANTIA_DESMEMBRA = :IdGarantiaDesmembra,
                                                                ID_GARANTIA = :IdGarantia,
                                                                SEQUENCIA = :Sequencia,
                                                                ITEM = :Item,
                                                                QTD_DESMEMBRA = :QtdDesmembra,
                                                                NRO_RR_NOVA = :NroRrNova,
                                                                TIPO = :Tipo
                         WHERE ID_GARANTIA_DESMEMBRA = :OriginalIdGarantiaDesmembra";

            // A WHERE that matches no row is not an error: Execute returns 0 and the method
            // answers "Nenhum registro foi atualizado".
            try
            {
                //Executando update do registro
                if(DbContext.Execute(queryUpdateRegistro, 
                      new ScaDadosGarantiaDesmembraUpdateModel(registro, identificadorRegistro), 
                      transaction:transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";

            }
            catch(Exception e)
            {
                // Any failure is rethrown as a BeltaroException whose message has e.ToString()
                // appended, so the inner stack trace survives only as text; the exception object
                // itself is not passed along, and the second argument is an empty string.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_DADOS_GARANTIA_DESMEMBRA'." +
                                $"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "");
            }
        }

        /// <summary>
        /// Método que exclui o registro de SCA_DADOS_GARANTIA_DESMEMBRA
        /// </summary>
        /// <param name="idGarantiaDesmembra">long</param>
        /// <param name="transaction">IDbTransaction</param>
        /// <returns>string</returns>
        public string ExcluiRegistroScaDadosGarantiaDesmembra(long idGarantiaDesmembra, IDbTransaction transaction = null)
        {
            // The key is bound through an anonymous object whose single property name matches the
            // :IdGarantiaDesmembra placeholder.
            string queryDeleteRegistroTabela   = "DELETE FROM SCA_DADOS_GARANTIA_DESMEMBRA WHERE ID_GARANTIA_DESMEMBRA = :IdGarantiaDesmembra";

            try
            {
                //Executando delete na tabela
                int linhasExcluidas = DbContext.Execute(queryDeleteRegistroTabela, new { IdGarantiaDesmembra = idGarantiaDesmembra }, 
                                                        transaction: transaction);

                // The message embeds the affected row count, so one deleted row gives "1
                // registro(s) excluído(s) com sucesso". A key with no matching row yields the
                // "Nenhum" message instead of an exception.
                if(linhasExcluidas > 0)
                    return linhasExcluidas + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";

            }
            catch(Exception e)
            {
                // Unlike the update path, this BeltaroException is built from the message alone,
                // with the original exception text concatenated into it.
                throw new BeltaroException("Erro ao excluir registro na tabela 'sca_dados_garantia_desmembra'." + e.ToString());
            }
        }
        #endregion
    }
}
