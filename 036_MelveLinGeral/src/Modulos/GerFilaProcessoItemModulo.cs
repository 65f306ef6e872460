/*
 * Stores the item attached to a queue process in GER_FILA_PROCESSO_ITEM: the request JSON, the
 * response JSON and a file, each sent as a DbContextClobParameter. Most writes take the caller's
 * IDbTransaction, so they commit or roll back together with the process work.
 * AlteraProcessoItemJsonResposta is the exception and runs on its own. Items are found and changed
 * by the parent ID_GER_FILA_PROCESSO rather than by their own ID, and bulk cleanup joins to
 * GER_FILA_PROCESSO by request date and DLL name.
 */
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Data;

namespace MelveLin.Geral.Modulos
{
    public class GerFilaProcessoItemModulo : BaseModulo
    {
        public GerFilaProcessoItemModulo() : this(null)
        {
        }

        public GerFilaProcessoItemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Assigns an ID only when the model has none, writes the row inside the given transaction,
        /// and returns the ID used, which is also stored back on the model.
        /// </summary>
        public int Insere(GerFilaProcessoItemModel model, IDbTransaction transaction)
        {
            if (model.Id == 0)
            {
                model.Id = new FuncoesGerais().BuscaProximoNumero("GER_FILA_PROCESSO_ITEM", "ID", 1, "", 0);

                // Cross-checks the generated number against MAX(ID) read in the same transaction;
                // if the generator yields 7 while the table already holds 10, it is called again
                // with 11 as its third argument.
                int maxId = ObtemMax(transaction);
                if (model.Id <= maxId)
                {
                    model.Id = new FuncoesGerais().BuscaProximoNumero("GER_FILA_PROCESSO_ITEM", "ID", maxId + 1, "", 0);
                }
            }

            var sql = @"  Insert into GER_FILA_PROCESSO_ITEM 
                                (ID,
                                ID_GER_FILA_PROCESSO,
                                JSON_SOLICITACAO,
                                JSON_RESPOSTA,
                                ARQUIVO)
                              Values
                                (:Id, 
                                :IdGerFilaProcesso,
                                :JsonSolicitacao,
                                :JsonResposta,
                                :Arquivo)";

            DbContext.Execute(sql, new
            {
                model.Id,
                model.IdGerFilaProcesso,
                JsonSolicitacao = new DbContextClobParameter(model.JsonSolicitacao),
                JsonResposta = new DbContextClobParameter(model.JsonResposta),
                Arquivo = new DbContextClobParameter(model.Arquivo)
            }, transaction);

            return model.Id;
        }

        /// <summary>
        /// Matches on the parent process ID, so every item row of that process receives the same
        /// three values.
        /// </summary>
        public void Altera(GerFilaProcessoItemModel model, IDbTransaction transaction)
        {
            var sql = @"Update GER_FILA_PROCESSO_ITEM Set
                                JSON_SOLICITACAO = :JsonSolicitacao,
                                JSON_RESPOSTA = :JsonResposta,
                                ARQUIVO = :Arquivo
                            Where ID_GER_FILA_PROCESSO = :IdGerFilaProcesso";

            DbContext.Execute(sql, new
            {
                model.IdGerFilaProcesso,
                JsonSolicitacao = new DbContextClobParameter(model.JsonSolicitacao),
                JsonResposta = new DbContextClobParameter(model.JsonResposta),
                Arquivo = new DbContextClobParameter(model.Arquivo)
            }, transaction);
        }

        /// <summary>
        /// Serialises the object with Json.NET, and a null object stores null. It runs without a
        /// transaction, and any exception is caught and discarded, so the caller is never told
        /// whether the row changed.
        /// </summary>
        public void AlteraProcessoItemJsonResposta(int id, Object jsonResposta)
        {
            try
            {
                var sql = @"Update GER_FILA_PROCESSO_ITEM Set
                                JSON_RESPOSTA = :jsonResposta
                            Where ID_GER_FILA_PROCESSO = :id";

                DbContext.Execute(sql, new {
                    id,
                    jsonResposta = jsonResposta != null ? JsonConvert.SerializeObject(jsonResposta) : null
                });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Looks the item up by parent process ID, not by the item's own ID.
        /// </summary>
        public GerFilaProcessoItemModel Obter(int pIdGerFilaProcesso)
        {
            var sql = @"Select  ID Id,
                                    ID_GER_FILA_PROCESSO IdGerFilaProcesso,
                                    JSON_SOLICITACAO JsonSolicitacao,
                                    JSON_RESPOSTA JsonResposta,
                                    ARQUIVO Arquivo
                            From GER_FILA_PROCESSO_ITEM
                            Where ID_GER_FILA_PROCESSO = :IdGerFilaProcesso";

            return DbContext.Obter<GerFilaProcessoItemModel>(sql, new
            {
                IdGerFilaProcesso = pIdGerFilaProcesso
            });
        }

        /// <summary>
        /// Highest ID in the table, read inside the caller's transaction for the check in Insere.
        /// </summary>
        int ObtemMax(IDbTransaction transaction)
        {
            var sql = "Select MAX(ID) From GER_FILA_PROCESSO_ITEM";

            return DbContext.ObterScalar<int>(sql, null,transaction);
        }

        /// <summary>
        /// Removes every item of the given process within the transaction.
        /// </summary>
        public void Deleta(int pIdGerFilaProcesso, IDbTransaction transaction)
        {
            var sql = "Delete from GER_FILA_PROCESSO_ITEM Where ID_GER_FILA_PROCESSO = :IdGerFilaProcesso";

            DbContext.Execute(sql, new
            {
                IdGerFilaProcesso = pIdGerFilaProcesso
            }, transaction);
        }

        /// <summary>
        /// Removes items whose parent process was requested on or before pDataFim and has the given
        /// NOME_DLL. The EXISTS subquery selects the constant 1 and is built through MontaSQLTop
        /// with the Oracle flag, so its row-limit syntax suits the database.
        /// </summary>
        public void Deleta(DateTime pDataFim, string pNomeDll, IDbTransaction transaction)
        {
            var sql = @"Delete from GER_FILA_PROCESSO_ITEM 
                            Where exists (" + CNPUtils.MontaSQLTop(@"1 From GER_FILA_PROCESSO GFP
                                                                   Where GER_FILA_PROCESSO_ITEM.ID_GER_FILA_PROCESSO = GFP.ID 
                                                                        and GFP.DTA_SOLICITACAO <= :DataFim
                                                                            and NOME_DLL = :NomeDll", DbContext.IsOracle()) + ")";

            DbContext.Execute(sql, new
            {
                DataFim = pDataFim,
                NomeDll = pNomeDll
            }, transaction);
        }

        public string ObterArquivo(int pIdGerFilaProcesso)
        {
            // MontaSQLTop builds a single-row select for the active database, and order by ID desc
            // is appended after its output.
            var sql = CNPUtils.MontaSQLTop("ARQUIVO From GER_FILA_PROCESSO_ITEM Where ID_GER_FILA_PROCESSO = :IdGerFilaProcesso", DbContext.IsOracle()) + " order by ID desc";

            return DbContext.ObterScalar<string>(sql, new
            {
                IdGerFilaProcesso = pIdGerFilaProcesso
            });
        }
    }
}
