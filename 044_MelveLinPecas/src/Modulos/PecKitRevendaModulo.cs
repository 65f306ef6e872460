/*
 * Maintains the link table PEC_KIT_REVENDA, which records the revendas each kit of a company is
 * tied to. It can insert or delete single rows, list a kit's revendas, and bulk-insert rows under
 * a new kit number. IncluiExcluiRevendasUtilizadasKits opens one transaction and compares a
 * comma-separated selection with the stored rows. It then calls InserePecKitRevenda and
 * DeletePecKitRevenda, passing that transaction, so all changes commit or roll back together. Each
 * single insert or delete also writes a change-log entry through FuncoesGerais, inside the same
 * transaction.
 */
using Dapper;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Responses.Faturamento;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;

namespace MelveLin.Pecas.Modulos
{
    public class PecKitRevendaModulo : BaseModulo
    {
        public PecKitRevendaModulo() : this(null) { }

        public PecKitRevendaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The inner join with GER_REVENDA on both EMPRESA and REVENDA drops any link row whose
        /// revenda has no GER_REVENDA record, and adds that record's RAZAO_SOCIAL to each returned
        /// row.
        /// </summary>
        private string sqlConsulta()
        {
            return @"Select PKR.REVENDA as Revenda, 
                                     GRE.RAZAO_SOCIAL as RazaoSocial,PKR.EMPRESA Empresa,PKR.KIT Kit
                              from PEC_KIT_REVENDA PKR, GER_REVENDA GRE where PKR.EMPRESA = :Empresa and PKR.KIT = :Kit 
                              and GRE.EMPRESA = PKR.EMPRESA and GRE.REVENDA = PKR.REVENDA 
                              order by PKR.REVENDA";

        }
        
        #region Rotinas
        /// <summary>
        /// Rejects a zero Empresa, Revenda or Kit with a 412 before touching the database. It then
        /// inserts one row and logs it, whether or not a row was inserted.
        /// </summary>
        public string InserePecKitRevenda(ListaKitRevendaModel pFiltro, IDbTransaction transaction = null)
        {
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhum Revenda informado!", null, 412);
            }

            if (pFiltro.Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", null, 412);
            }


            var sql = @" Insert into PEC_KIT_REVENDA (EMPRESA, KIT, REVENDA)
                          values (:Empresa,:Kit,:Revenda)";
            var model = new PecKitRevendaModel()
            {
                Empresa = pFiltro.Empresa,
                Kit = pFiltro.Kit,
                Revenda = Convert.ToInt32(pFiltro.Revenda)
            };

            // The message depends only on whether the command reported more than zero affected
            // rows.
            var retorno = DbContext.ExecuteCommand(sql, model, transaction) > 0
              ? "Registro inserido com sucesso."
              : "Nenhum registro foi inserido.";
            // Logs with code "A", a key formatted as Empresa-Kit-Revenda, and the same model as
            // both arguments. For example, 1, 7 and 30 give "1-7-30".
            new FuncoesGerais().GravaLogAlteracao(pFiltro.Empresa, model.Revenda, "A", "PEC_KIT_REVENDA", $"{pFiltro.Empresa}-{pFiltro.Kit}-{model.Revenda}", model, model, transaction);

            return retorno;
        }


        /// <summary>
        /// Uses the same zero checks as the insert. It reads the current row first so the log can
        /// record what was removed.
        /// </summary>
        public string DeletePecKitRevenda(PecKitRevendaModel model, IDbTransaction transaction = null)
        {
            if (model.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);
            }

            if (model.Revenda == 0)
            {
                throw new BeltaroException("Nenhum Revenda informado!", null, 412);
            }

            if (model.Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", null, 412);
            }

            // This must run before the Delete, because after it the row can no longer be read. If
            // no row matches, the value passed to the log comes from Obter as is.
            var RegistroAtual = this.ObterPecKitRevenda(model.Empresa, model.Revenda, model.Kit, transaction);

            var sql = @"Delete from PEC_KIT_REVENDA
                   where EMPRESA = :Empresa
                      and KIT = :Kit
                      and REVENDA = :Revenda";

            var retorno = DbContext.Execute(sql, model, transaction) > 0
                ? "Registro excluído com sucesso."
                : "Nenhum registro foi inserido.";

            FuncoesGerais funcoesGerais = new FuncoesGerais();
            // Logs with code "E", passing the row read before the delete and a new empty model as
            // the second state.
            funcoesGerais.GravaLogAlteracao(model.Empresa, model.Revenda, "E", "PEC_KIT_REVENDA", $"{model.Empresa}-{model.Kit}-{model.Revenda}",
                RegistroAtual, new PecKitRevendaModel(), transaction);

            return retorno;
        }

        /// <summary>
        /// Returns the kit's revendas, each with its razão social, through sqlConsulta. It uses the
        /// caller's transaction if one is given, and opens none of its own.
        /// </summary>
        public List<PecKitRevendaGerEmpresaResponse> GetRevendasUtilizadasKits(int Empresa, int Kit, IDbTransaction transaction = null)
        {
            if (Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);
            }

            if (Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", null, 412);
            }


            var sql = sqlConsulta();

            var parametros = new { Empresa = Empresa, Kit = Kit };
            return DbContext.ObterLista<PecKitRevendaGerEmpresaResponse>(sql, parametros, transaction);

        }


        /// <summary>
        /// Opens and commits its own transaction only when the caller passes none. Otherwise it
        /// leaves commit and rollback to the caller.
        /// </summary>
        public List<PecKitRevendaModel> GetRevendasKits(int Empresa, int Kit, IDbTransaction transaction = null)
        {

            if (Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);
            }

            if (Kit == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", null, 412);
            }

            // A non-null transaction means the caller owns it. That flag decides both the commit
            // and the rollback below.
            var moveuTransacao = (transaction != null);
            if (!moveuTransacao)
            {
                transaction = DbContext.BeginTrasaction();
            }
            try
            {
                string sql = @"SELECT 
                                EMPRESA,
                                REVENDA,
                                KIT
                            FROM PEC_KIT_REVENDA
                            WHERE EMPRESA = :Empresa and KIT = :Kit
                            order by REVENDA";

                var parametros = new { Empresa = Empresa, Kit = Kit };
                var model = this.DbContext.ObterLista<PecKitRevendaModel>(sql, parametros, transaction);


                if (!moveuTransacao)
                {
                    this.DbContext.CommitTransaction(transaction);
                }
                return model;

            }
            catch (Exception e)
            {
                if (!moveuTransacao)
                {
                    DbContext.RollbackTransaction(transaction);
                }
                // Any failure, including one from the query, is wrapped with a message naming the
                // kit, and the original exception is kept as the inner cause.
                throw new BeltaroException(e, $"Falha ao pesquisar Kit Revenda pelo Kit: {Kit}",
                    e.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Looks up one link row by its full key (Empresa, Revenda, Kit). DeletePecKitRevenda uses
        /// it to capture the state before the delete.
        /// </summary>
        private PecKitRevendaModel ObterPecKitRevenda(int Empresa, int Revenda, int Kit, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
                                EMPRESA,
                                REVENDA,
                                KIT
                            FROM PEC_KIT_REVENDA
                            WHERE EMPRESA = :Empresa and REVENDA = :Revenda and KIT = :Kit";

            var parametros = new { Empresa = Empresa, Revenda = Revenda, Kit = Kit };
            return this.DbContext.Obter<PecKitRevendaModel>(sql, parametros, transaction);
        }

        /// <summary>
        /// Inserts every item under the kit number ProximoNumero and ignores each item's own Kit.
        /// It returns true only when the list is non-null and non-empty and every insert completes.
        /// A null or empty list returns false without inserting anything.
        /// </summary>
        public bool InsertPecKitRevendaList(List<PecKitRevendaModel> ListModel, int ProximoNumero, IDbTransaction transaction = null)
        {
            bool retorno = false;

            var moveuTransacao = (transaction != null);
            if (!moveuTransacao)
            {
                transaction = DbContext.BeginTrasaction();
            }
            try
            {
                // The commit sits inside this branch, so when this method opened the transaction,
                // it commits only after at least one item was inserted.
                if (ListModel != null && ListModel.Count > 0)
                {
                    foreach (var itemList in ListModel)
                    {
                        string _SQLInsertInto = @" insert into PEC_KIT_REVENDA (EMPRESA,
							                                   KIT,
							                                   REVENDA)
                                  values (
                                      :Empresa,
                                      :Kit,
                                      :Revenda)";

                        // Empresa and Revenda come from the item, while Kit is always
                        // ProximoNumero. For example, items (1,10) and (1,11) with ProximoNumero
                        // 55 insert (1,55,10) and (1,55,11).
                        var parametros = new { Empresa = itemList.Empresa, Kit = ProximoNumero, Revenda = itemList.Revenda };
                        DbContext.ExecuteCommand(_SQLInsertInto, parametros, transaction);

                    }
                    if (!moveuTransacao)
                    {
                        this.DbContext.CommitTransaction(transaction);
                    }
                    retorno = true;
                }

            }
            catch (Exception e)
            {
                if (!moveuTransacao)
                {
                    DbContext.RollbackTransaction(transaction);
                }
                // Any insert failure ends the loop. The transaction is rolled back only if this
                // method opened it, and the error is rethrown wrapped.
                throw new BeltaroException(e, "Falha ao gravar registro na tabela PEC_KIT_REVENDA", e.Message, new System.Diagnostics.StackTrace(true));
            }
            return retorno;
        }

        /// <summary>
        /// Syncs the stored revendas of a kit with the list in Selecionados and returns a status
        /// text. Every read and write shares the transaction opened here. It is committed only
        /// after both loops finish, and any exception rolls it back.
        /// </summary>
        public string IncluiExcluiRevendasUtilizadasKits(InserePecKitChecklistModel pfiltro)
        {
            string retorno = String.Empty;

            var trans = DbContext.BeginTrasaction();
            try
            {
                if (pfiltro.Empresa == 0)
                {
                    throw new BeltaroException("Nenhuma empresa informada!", null, 412);
                }

                if (pfiltro.Kit == 0)
                {
                    throw new BeltaroException("Nenhum kit informado!", null, 412);
                }

                List<string> lstRevendasSelecionados = new List<string>();
                if (!String.IsNullOrWhiteSpace(pfiltro.Selecionados))
                {
                    // The selection is split on "," with no trimming. A null or blank Selecionados
                    // leaves the list empty, so every stored revenda is marked for deletion.
                    lstRevendasSelecionados = pfiltro.Selecionados.Split(",").ToList();
                }

                // The stored list comes from the joined query, so only links that have a
                // GER_REVENDA record take part in the comparison.
                var lstRevendasBanco = this.GetRevendasUtilizadasKits(pfiltro.Empresa, pfiltro.Kit, trans);

                // The comparison is done on strings and Except also removes duplicates. For
                // example, if Selecionados is "1,2,3" and revendas 2 and 4 are stored, 1 and 3 are
                // inserted and 4 is deleted.
                var lstInserirChecklist = lstRevendasSelecionados.Except(lstRevendasBanco.Select(a => a.Revenda.ToString())).ToList();
                var lstExcluirChecklist = lstRevendasBanco.Select(a => a.Revenda.ToString()).Except(lstRevendasSelecionados).ToList();

                var indInsert = false;
                foreach (var item in lstInserirChecklist)
                {
                    indInsert = true;
                    var retornoInsert = InserePecKitRevenda(new ListaKitRevendaModel()
                    {
                        Empresa = pfiltro.Empresa,
                        Revenda = Convert.ToInt32(item),
                        Kit = pfiltro.Kit
                    }, trans);

                    // The first insert message is stored. After that, a message is appended only
                    // if the text so far does not contain "inserido". Both insert messages contain
                    // that word, so a run of inserts yields one message.
                    if (string.IsNullOrEmpty(retorno))
                    {
                        retorno += retornoInsert;
                    }
                    else if (!retorno.Contains("inserido"))
                    {
                        retorno = retorno + retornoInsert + Environment.NewLine;
                    }
                }

                foreach (var item in lstExcluirChecklist)
                {
                    indInsert = true;

                    // The stored row is found again by its numeric revenda, so the delete uses the
                    // key values read from the database.
                    var requestRegrasOperacoesEmpresa = lstRevendasBanco.Where(c => c.Revenda == item.ToInt()).FirstOrDefault();

                    if (requestRegrasOperacoesEmpresa != null)
                    {
                        var responseRConta = DeletePecKitRevenda(new PecKitRevendaModel()
                        {
                            Empresa = requestRegrasOperacoesEmpresa.Empresa,
                            Revenda = requestRegrasOperacoesEmpresa.Revenda,
                            Kit = requestRegrasOperacoesEmpresa.Kit
                        }, trans);

                        // Same rule as for inserts, keyed on "excluído". A delete message is added
                        // after the insert text, on a new line, only if no earlier message
                        // contains that word.
                        if (string.IsNullOrEmpty(retorno))
                        {
                            retorno += responseRConta;
                        }
                        else if (!retorno.Contains("excluído"))
                        {
                            retorno = retorno + Environment.NewLine + responseRConta;
                        }
                    }
                }

                // indInsert is set by both loops. The fixed message replaces the result only when
                // there was nothing to insert and nothing to delete.
                if (!indInsert)
                {
                    retorno = "Todos as Revendas enviado já existe no Kit.";
                }
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction(trans);
                // A BeltaroException is rethrown as is, so validation errors keep their 412 code.
                // Any other exception is wrapped.
                throw e is BeltaroException ? e : new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()), e.ToString(), new System.Diagnostics.StackTrace(true));
            }
            // The commit is reached only when the try block completes, because the catch always
            // throws.
            DbContext.CommitTransaction(trans);
            return retorno;
        }
        #endregion
    }
}
