/*
 * Provides list, read, insert, update and delete access to SCA_OS_ENVIAR_servico, whose rows hold
 * a queue SEQUENCIA, a request number, an entry number and an action. SQL statements use named `:`
 * parameters bound from the models passed in, and the caller's optional transaction is forwarded
 * to DbContext. Inserts and updates return message strings rather than counts, and update and
 * delete errors are rethrown with the original exception text appended.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaOsEnviarServicoModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context to the other constructor, which hands it to BaseModulo.
        /// </summary>
        public ScaOsEnviarServicoModulo() : this(null) { }

        public ScaOsEnviarServicoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }


        /// <summary>
        /// Returns all service rows. The empty anonymous object only fills the parameter argument.
        /// </summary>
        public List<ScaOsEnviarServicoModel> ObterListaScaOsEnviarServico(IDbTransaction transaction = null)
        {
            var sql = $@"SELECT SEQUENCIA Sequencia,
                               NRO_SOLICITACAO NroSolicitacao,
                               NRO_LANCAMENTO NroLancamento,
                               ACAO Acao
                          FROM SCA_OS_ENVIAR_servico ";
            return DbContext.ObterLista<ScaOsEnviarServicoModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// The whole model is passed in, but only its Sequencia is bound to the WHERE clause.
        /// </summary>
        public ScaOsEnviarServicoModel ObterRegistroScaOsEnviarServico(ScaOsEnviarServicoModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT SEQUENCIA Sequencia,
                               NRO_SOLICITACAO NroSolicitacao,
                               NRO_LANCAMENTO NroLancamento,
                               ACAO Acao FROM SCA_OS_ENVIAR_servico
                         WHERE SEQUENCIA = :Sequencia";
            return DbContext.Obter<ScaOsEnviarServicoModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts the four columns, with SEQUENCIA supplied by the caller.
        /// </summary>
        public string CriaRegistroScaOsEnviarServico(ScaOsEnviarServicoModel registro, IDbTransaction transaction = null)
        {
            var sql = $@"INSERT INTO SCA_OS_ENVIAR_servico (SEQUENCIA,
                                                           NRO_SOLICITACAO,
                                                           NRO_LANCAMENTO,
                                                           ACAO)
                                                   VALUES (:Sequencia,
                                                           :NroSolicitacao,
                                                           :NroLancamento,
                                                           :Acao)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// ScaOsEnviarServicoUpdateModel merges the new values with the identifying record, so that
        /// :OriginalSequencia selects the existing rows while SEQUENCIA may take a new value. All
        /// rows that have the original sequence are updated.
        /// </summary>
        public string AlteraRegistroScaOsEnviarServico(ScaOsEnviarServicoModel registro, ScaOsEnviarServicoModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = $@"UPDATE SCA_OS_ENVIAR_servico SET SEQUENCIA = :Sequencia,
                                                         NRO_SOLICITACAO = :NroSolicitacao,
                                                         NRO_LANCAMENTO = :NroLancamento,
                                                         ACAO = :Acao
                         WHERE SEQUENCIA = :OriginalSequencia";

            try
            {
                var updateRegistro = new ScaOsEnviarServicoUpdateModel(registro, identificadorRegistro);
                if (DbContext.Execute(sql, updateRegistro, transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_OS_ENVIAR_servico'." +
                    $"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Removes every service row with the sequence. The parameter object is a model that has
        /// only Sequencia set, and the message reports the deleted count.
        /// </summary>
        public string ExcluiRegistroScaOsEnviarServico(long Sequencia, IDbTransaction transaction = null)
        {
            var sql = $@"DELETE FROM SCA_OS_ENVIAR_servico
                         WHERE SEQUENCIA = :Sequencia";
            try
            {
                var deleteCount = DbContext.Execute(sql, new ScaOsEnviarServicoModel
                { Sequencia = Sequencia }, transaction);

                if (deleteCount > 0)
                    return $@"{deleteCount}registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_OS_ENVIAR_servico'." + ex.ToString(), (StackTrace)null, 412, "", null);
            }
        }
    }
}
