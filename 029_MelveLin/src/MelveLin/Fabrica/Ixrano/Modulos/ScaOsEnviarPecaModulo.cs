/*
 * Provides list, read, insert, update and delete access to SCA_OS_ENVIAR_PECA, whose rows pair a
 * queue SEQUENCIA with a request and entry number, an action, an item description and code, and a
 * quantity. Each method builds fixed SQL with named `:` parameters and binds them from the model
 * it receives, passing any caller transaction through to DbContext. Writes report their outcome as
 * message strings, and update and delete failures are rethrown with the original exception text
 * appended.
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
    public class ScaOsEnviarPecaModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context to the other constructor, which hands it to BaseModulo.
        /// </summary>
        public ScaOsEnviarPecaModulo() : this(null) { }

        public ScaOsEnviarPecaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }


        /// <summary>
        /// Returns every row in the table without filtering. The empty anonymous object is there
        /// only to fill the parameter argument.
        /// </summary>
        public List<ScaOsEnviarPecaModel> ObterListaScaOsEnviarPeca(IDbTransaction transaction = null)
        {
            var sql = $@"SELECT SEQUENCIA Sequencia,
                               NRO_SOLICITACAO NroSolicitacao,
                               NRO_LANCAMENTO NroLancamento,
                               ACAO Acao,
                               DES_ITEM_ESTOQUE DesItemEstoque,
	                           ITEM_ESTOQUE_PUB ItemEstoquePub,
	                           QUANTIDADE Quantidade
                          FROM SCA_OS_ENVIAR_PECA ";
            return DbContext.ObterLista<ScaOsEnviarPecaModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Only the identifier's Sequencia is bound. If several part rows share that sequence, the
        /// result depends on how Obter handles more than one row.
        /// </summary>
        public ScaOsEnviarPecaModel ObterRegistroScaOsEnviarPeca(ScaOsEnviarPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT SEQUENCIA Sequencia,
                               NRO_SOLICITACAO NroSolicitacao,
                               NRO_LANCAMENTO NroLancamento,
                               ACAO Acao,
                               DES_ITEM_ESTOQUE DesItemEstoque,
	                           ITEM_ESTOQUE_PUB ItemEstoquePub,
	                           QUANTIDADE Quantidade
                          FROM SCA_OS_ENVIAR_PECA
                         WHERE SEQUENCIA = :Sequencia";
            return DbContext.Obter<ScaOsEnviarPecaModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts all seven columns from the model, with SEQUENCIA supplied by the caller.
        /// </summary>
        public string CriaRegistroScaOsEnviarPeca(ScaOsEnviarPecaModel registro, IDbTransaction transaction = null)
        {
            var sql = $@"INSERT INTO SCA_OS_ENVIAR_PECA (SEQUENCIA,
                                                        NRO_SOLICITACAO,
                                                        NRO_LANCAMENTO,
                                                        ACAO,
                                                        DES_ITEM_ESTOQUE,
	                                                    ITEM_ESTOQUE_PUB,
	                                                    QUANTIDADE)
                                                VALUES (:Sequencia,
                                                        :NroSolicitacao,
                                                        :NroLancamento,
                                                        :Acao,
                                                        :DesItemEstoque,
	                                                    :ItemEstoquePub,
	                                                    :Quantidade)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// The new values and the current key are combined into one update model, so
        /// :OriginalSequencia locates the existing row while SEQUENCIA can be set to a new value.
        /// Every row that has the original sequence is rewritten.
        /// </summary>
        public string AlteraRegistroScaOsEnviarPeca(ScaOsEnviarPecaModel registro, ScaOsEnviarPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = $@"UPDATE SCA_OS_ENVIAR_PECA SET SEQUENCIA = :Sequencia,
                                                      NRO_SOLICITACAO = :NroSolicitacao,
                                                      NRO_LANCAMENTO = :NroLancamento,
                                                      ACAO = :Acao,
                                                      DES_ITEM_ESTOQUE = :DesItemEstoque,
	                                                  ITEM_ESTOQUE_PUB = :ItemEstoquePub,
	                                                  QUANTIDADE= :Quantidade
                         WHERE SEQUENCIA = :OriginalSequencia";

            try
            {
                var updateRegistro = new ScaOsEnviarPecaUpdateModel(registro, identificadorRegistro);
                if (DbContext.Execute(sql, updateRegistro, transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_OS_ENVIAR_PECA'." +
                    $"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Deletes every part row with the given sequence and reports how many rows were removed.
        /// </summary>
        public string ExcluiRegistroScaOsEnviarPeca(long Sequencia, IDbTransaction transaction = null)
        {
            var sql = $@"DELETE FROM SCA_OS_ENVIAR_PECA
                         WHERE SEQUENCIA = :Sequencia";
            try
            {
                var deleteCount = DbContext.Execute(sql, new ScaOsEnviarPecaModel
                { Sequencia = Sequencia }, transaction);

                if (deleteCount > 0)
                    return $@"{deleteCount}registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_OS_ENVIAR_PECA'." + ex.ToString(), (StackTrace)null, 412, "", null);
            }
        }
    }
}
