/*
 * Reads and writes rows of the SCA_PARAMETRO_KAFKA table through the DbContext inherited from
 * BaseModulo. Each method builds an SQL string with colon-prefixed named parameters and passes an
 * object whose property names match those parameters. Every method takes an optional
 * IDbTransaction, so several calls can share one transaction. Insert and update stamp DtaCadastro
 * before writing. Write methods report the outcome as a Portuguese message string, while update
 * and delete wrap database errors in BeltaroException.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaParametroKafkaModulo : BaseModulo
    {
        public ScaParametroKafkaModulo() : this(null) { }

        public ScaParametroKafkaModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {

        }

        #region ObterListaScaParametroKafka
        /// <summary>
        /// Returns every row in the table, with no filter or ordering.
        /// </summary>
        public List<ScaParametroKafkaModel> ObterListaScaParametroKafka(IDbTransaction transaction = null)
        {
            // Each column is aliased to the model's property name so the result maps onto
            // ScaParametroKafkaModel by name.
            string comandoSQL = @"SELECT SEQUENCIA Sequencia,
						BOOTSTRAPSERVERS Bootstrapservers,
						SECURITYPROTOCOL Securityprotocol,
						TIMEOUT Timeout,
						SSLCALOCATION Sslcalocation,
						SSLCERTICICATELOCATION Sslcerticicatelocation,
						SSLKEYLOCATION Sslkeylocation,
						GROUPID Groupid,
						TOPICO_PRODUCAO TopicoProducao,
						TOPICO_TESTE TopicoTeste,
						TOPICO_ATIVO TopicoAtivo,
						AUTOOFFSETRESET Autooffsetreset,
						DTA_CADASTRO DtaCadastro,
						NUM_MSG_LIDAS_FILA NumMsgLidasFila,
						ATRASO_EVENTOS_REMOVED AtrasoEventosRemoved
					FROM SCA_PARAMETRO_KAFKA ";

            // The query has no parameters, so an empty anonymous object is passed as the parameter
            // source.
            object identificadorKeyValue = new { };
            return DbContext.ObterLista<ScaParametroKafkaModel>(comandoSQL, identificadorKeyValue, transaction);
        }

        #endregion

        #region ObterScaParametroKafkaPorChave
        /// <summary>
        /// Looks up one row by key; only the Sequencia property of identificadorRegistro is bound,
        /// to :Sequencia.
        /// </summary>
        public ScaParametroKafkaModel ObterRegistroScaParametroKafka(ScaParametroKafkaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string comandoSQL = @"SELECT SEQUENCIA Sequencia,
						BOOTSTRAPSERVERS Bootstrapservers,
						SECURITYPROTOCOL Securityprotocol,
						TIMEOUT Timeout,
						SSLCALOCATION Sslcalocation,
						SSLCERTICICATELOCATION Sslcerticicatelocation,
						SSLKEYLOCATION Sslkeylocation,
						GROUPID Groupid,
						TOPICO_PRODUCAO TopicoProducao,
						TOPICO_TESTE TopicoTeste,
						TOPICO_ATIVO TopicoAtivo,
						AUTOOFFSETRESET Autooffsetreset,
						DTA_CADASTRO DtaCadastro,
						NUM_MSG_LIDAS_FILA NumMsgLidasFila,
						ATRASO_EVENTOS_REMOVED AtrasoEventosRemoved
					FROM SCA_PARAMETRO_KAFKA 
					WHERE SEQUENCIA = :Sequencia";
            return DbContext.Obter<ScaParametroKafkaModel>(comandoSQL, identificadorRegistro, transaction);
        }

        #endregion

        #region CriaRegistroScaParametroKafka
        /// <summary>
        /// Inserts one row from registro, with SEQUENCIA supplied by the caller rather than
        /// generated here.
        /// </summary>
        public string CriaRegistroScaParametroKafka(ScaParametroKafkaModel registro, IDbTransaction transaction = null)
        {
            // This overwrites any DtaCadastro the caller set, and the change stays on the caller's
            // object after the call.
            registro.DtaCadastro = DateTime.Now;
            string comandoSQL = @"INSERT INTO SCA_PARAMETRO_KAFKA (SEQUENCIA,
					BOOTSTRAPSERVERS,
					SECURITYPROTOCOL,
					TIMEOUT,
					SSLCALOCATION,
					SSLCERTICICATELOCATION,
					SSLKEYLOCATION,
					GROUPID,
					TOPICO_PRODUCAO,
					TOPICO_TESTE,
					TOPICO_ATIVO,
					AUTOOFFSETRESET,
					DTA_CADASTRO,
					NUM_MSG_LIDAS_FILA,
					ATRASO_EVENTOS_REMOVED) VALUES (:Sequencia,
					:Bootstrapservers,
					:Securityprotocol,
					:Timeout,
					:Sslcalocation,
					:Sslcerticicatelocation,
					:Sslkeylocation,
					:Groupid,
					:TopicoProducao,
					:TopicoTeste,
					:TopicoAtivo,
					:Autooffsetreset,
					:DtaCadastro,
					:NumMsgLidasFila,
					:AtrasoEventosRemoved)";
            // Execute's result is compared with zero, so zero affected rows yields a message
            // instead of an error. Database exceptions are not caught here and reach the caller
            // unwrapped.
            if (DbContext.Execute(comandoSQL, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }
        #endregion

        #region AlteraRegistroScaParametroKafka
        /// <summary>
        /// Updates the row named by identificadorRegistro with the values in registro, and can
        /// change the key itself. For example, registro.Sequencia 7 with identifier 3 moves row 3
        /// to key 7.
        /// </summary>
        public string AlteraRegistroScaParametroKafka(ScaParametroKafkaModel registro, ScaParametroKafkaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            registro.DtaCadastro = DateTime.Now;
            // SET includes SEQUENCIA, while the WHERE clause binds :OriginalSequencia, a name the
            // model passed at execution time must provide.
            string comandoSQL = @"UPDATE SCA_PARAMETRO_KAFKA SET 
						SEQUENCIA = :Sequencia,
						BOOTSTRAPSERVERS = :Bootstrapservers,
						SECURITYPROTOCOL = :Securityprotocol,
						TIMEOUT = :Timeout,
						SSLCALOCATION = :Sslcalocation,
						SSLCERTICICATELOCATION = :Sslcerticicatelocation,
						SSLKEYLOCATION = :Sslkeylocation,
						GROUPID = :Groupid,
						TOPICO_PRODUCAO = :TopicoProducao,
						TOPICO_TESTE = :TopicoTeste,
						TOPICO_ATIVO = :TopicoAtivo,
						AUTOOFFSETRESET = :Autooffsetreset,
						DTA_CADASTRO = :DtaCadastro,
						NUM_MSG_LIDAS_FILA = :NumMsgLidasFila,
						ATRASO_EVENTOS_REMOVED = :AtrasoEventosRemoved
					WHERE SEQUENCIA = :OriginalSequencia";

            try
            {
                // Neither registro nor identificadorRegistro alone carries both :Sequencia and
                // :OriginalSequencia, so the combined update model is built from both and passed
                // as the parameter source.
                if (DbContext.Execute(comandoSQL, new ScaParametroKafkaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception e)
            {

                // Any database error, including constraint violations, is rethrown as a
                // BeltaroException with code 412 and the full inner exception text appended to the
                // message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_PARAMETRO_KAFKA'." +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(),"",null,412,"");
            }
        }
        #endregion

        #region ExcluiRegistroScaParametroKafka
        /// <summary>
        /// Deletes by key value alone and reports how many rows were removed.
        /// </summary>
        public string ExcluiRegistroScaParametroKafka(int Sequencia, IDbTransaction transaction = null)
        {
            string comandoSQL = @"DELETE FROM SCA_PARAMETRO_KAFKA WHERE SEQUENCIA = :Sequencia";

            try
            {
                // A fresh model with only Sequencia set serves as the parameter object for
                // :Sequencia.
                int registrosAfetados = DbContext.Execute(comandoSQL, new ScaParametroKafkaModel() { Sequencia = Sequencia }, transaction);
                // The affected count goes straight into the message, so one deleted row gives
                // "1registro(s) excluído(s) com sucesso".
                if (registrosAfetados > 0)
                    return $"{registrosAfetados}registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception e)
            {
                // The exception text is appended to the message, as in the update method, and the
                // error is raised with code 412.
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_PARAMETRO_KAFKA'." + e.ToString(),null,412,"");
            }
        }
        #endregion
    }
}
