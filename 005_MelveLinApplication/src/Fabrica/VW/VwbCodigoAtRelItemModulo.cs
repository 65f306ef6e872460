/*
 * Synchronizes the VW technical-assistance codes linked to one stock item with a comma-separated
 * list sent by the caller, all inside one database transaction.
 * PecItemEstoqueModulo.DesmembraCodigoEdicao first resolves the item's basic part code. The codes
 * already linked to that basic part are then read, and the difference between the two sets drives
 * inserts and deletes through VwbCodigoAtRelItemFabricaVWModulo. Every read and write shares the
 * transaction opened at the start, which is committed only if all steps succeed and rolled back
 * otherwise.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;

namespace MelveLin.Application.Fabrica.VW
{
    /// <summary>
    /// O objetivo desta classe é gerenciar a tabela FAB_VW_ITEM_CODIGO_AT_REL_ITEM
    /// </summary>
    public class VwbCodigoAtRelItemModulo : BaseModulo
    {
        #region [ VARIÁVEIS ]

        /// <summary>
        /// Data-access helper for the link table, built on the same context as this module so its
        /// calls can take the transaction passed to them.
        /// </summary>
        private readonly VwbCodigoAtRelItemFabricaVWModulo vwbCodigoAtRelItemFabricaVWModulo;

        #endregion [ VARIÁVEIS ]

        #region [ CONSTRUTOR ]

        /// <summary>
        /// The helper is built on the context supplied by the base class.
        /// </summary>
        public VwbCodigoAtRelItemModulo() : base()
        {
            vwbCodigoAtRelItemFabricaVWModulo = new VwbCodigoAtRelItemFabricaVWModulo(DbContext);
        }

        /// <summary>
        /// Both this module and the link-table helper use the context given here.
        /// </summary>
        public VwbCodigoAtRelItemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            vwbCodigoAtRelItemFabricaVWModulo = new VwbCodigoAtRelItemFabricaVWModulo(dbContext);
        }

        #endregion [ CONSTRUTOR ]

        #region [ SET ]

        public string IncluirExcluirCodigoATVW(IncluirExcluirCodigoATVWRequestModel filtro)
        {
            // The transaction is opened before validation, so even a failed precondition goes
            // through the catch, which rolls it back before rethrowing.
            var dbTran = DbContext.BeginTrasaction();
            string mensagem = string.Empty;
            try
            {
                // Each required field is checked in turn, and the first zero or empty one stops
                // the method with a 412 PreconditionFailed error.
                if (filtro.Empresa == 0)
                {
                    throw new BeltaroException(
                        "Nenhuma empresa informada!"
                        , null
                        , (int)HttpStatusCode.PreconditionFailed
                        );
                }

                if (filtro.Revenda == 0)
                {
                    throw new BeltaroException(
                        "Nenhuma revenda informada!"
                        , null
                        , (int)HttpStatusCode.PreconditionFailed
                        );
                }

                if (filtro.ItemEstoque == 0)
                {
                    throw new BeltaroException(
                      "Nenhum item estoque informado!"
                      , null
                      , (int)HttpStatusCode.PreconditionFailed
                      );
                }

                if (string.IsNullOrEmpty(filtro.MarcaItem))
                {
                    throw new BeltaroException(
                      "Nenhuma marca do item informada!"
                      , null
                      , (int)HttpStatusCode.PreconditionFailed
                      );
                }

                if (filtro.GrupoItem == 0)
                {
                    throw new BeltaroException(
                      "Nenhuma grupo do item informada!"
                      , null
                      , (int)HttpStatusCode.PreconditionFailed
                      );
                }

                var enviarCodigoAT = new List<string>();
                // A null or empty list means every linked code is removed. Entries are
                // trimmed, so " 123" matches "123"; Convert.ToInt32 below may fail on
                // blank entries.
                if (!string.IsNullOrEmpty(filtro.ListaCodigoATVW))
                {
                    enviarCodigoAT = filtro.ListaCodigoATVW.Split(",").Select(c => c.Trim()).ToList();
                }

                var itemEstoqueModulo = new PecItemEstoqueModulo();
                var request = new DesmembraCodigoEdicaoRequestModel()
                {
                    Empresa = filtro.Empresa
                    ,
                    GrupoItem = filtro.GrupoItem
                    ,
                    MarcaItem = filtro.MarcaItem
                    ,
                    ItemEstoque = filtro.ItemEstoque
                    ,
                    Revenda = filtro.Revenda
                };
                // Only CodigoEdicao.BasicoPeca is used from this result; it is the key under which
                // codes are read, inserted and deleted.
                var itemEstoqueRetorno = itemEstoqueModulo.DesmembraCodigoEdicao(request);

                //Obter assistências já vinculadas a esse item
                var cdsRetornoCod = vwbCodigoAtRelItemFabricaVWModulo.GetCodigoATVW(new GetVWbCodigoATRelItemRequestModel() { BasicoPeca = itemEstoqueRetorno.CodigoEdicao.BasicoPeca }, dbTran);

                //Pegar do banco, aqueles que não estão na lista enviada
                var devemSerDeletados = (cdsRetornoCod.Select(a => a.NumeroBasico).Except(enviarCodigoAT)).ToList();

                //Pegar da lista enviada, aqueles que não estão no banco
                var devemSerInseridos = (enviarCodigoAT.Except(cdsRetornoCod.Select(a => a.NumeroBasico))).ToList();

                // Any insert or delete sets this flag, not only inserts; when it stays false the
                // two sets already matched. Example: linked codes {10, 20} and the list "20, 30"
                // give one insert (30) and one delete (10). Except works on distinct values, so a
                // code repeated in the list is inserted once.
                bool inseriu = false;
                foreach (var codigoAt in devemSerInseridos)
                {
                    inseriu = true;
                    string msgTmp = vwbCodigoAtRelItemFabricaVWModulo.IncluirCodigoATVW(Convert.ToInt32(codigoAt), itemEstoqueRetorno.CodigoEdicao.BasicoPeca, dbTran);
                    // Insert messages are appended until the accumulated text contains "inserido";
                    // after that, later insert messages are skipped.
                    if (!mensagem.Contains("inserido"))
                        mensagem += msgTmp;
                }

                foreach (var codigoAt in devemSerDeletados)
                {
                    inseriu = true;
                    string msgTmp = vwbCodigoAtRelItemFabricaVWModulo.ExcluirCodigoATVW(Convert.ToInt32(codigoAt), itemEstoqueRetorno.CodigoEdicao.BasicoPeca, dbTran);
                    // Delete messages go on a new line after any earlier text, and further ones
                    // are skipped once the text contains "excluído".
                    if (string.IsNullOrEmpty(mensagem))
                        mensagem += msgTmp;
                    else if (!mensagem.Contains("excluído"))
                        mensagem += Environment.NewLine + msgTmp;
                }

                if (!inseriu)
                    mensagem = "Todos as Assistência Técnica enviado já existe no Item.";
            }
            catch (Exception err)
            {
                // Undoing every insert and delete made so far leaves the link table unchanged when
                // any single code fails.
                DbContext.RollbackTransaction(dbTran);
                // BeltaroException errors, including the validation ones above, are rethrown as
                // they are; any other error is wrapped as a 500 InternalServerError with its full
                // text and a stack trace.
                throw err is BeltaroException ? err : new BeltaroException(
                    err,
                    BeltaroException.MensagemResumida(err.ToString()),
                    err.ToString(),
                    new System.Diagnostics.StackTrace(true),
                    (int)HttpStatusCode.InternalServerError
                    );
            }
            // Reached only when the try block completed, so one commit covers the whole set of
            // changes.
            DbContext.CommitTransaction(dbTran);
            return mensagem;
        }

        #endregion [ SET ]
    }
}
