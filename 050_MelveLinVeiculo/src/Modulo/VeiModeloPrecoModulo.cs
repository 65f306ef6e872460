/*
 * Reads, upserts and deletes rows of VEI_MODELO_PRECO, keyed by EMPRESA, REVENDA and MODELO,
 * through the inherited DbContext. Writes go through SalvarModeloPrecoRevenda, which looks the key
 * up with ObterListaModeloPrecoVenda. It then calls InsertModeloPrecoRevenda when nothing is found
 * and UpdateModeloPrecoRevenda otherwise. A transaction passed in is used as it is and left to the
 * caller; with none, the save opens its own, commits or rolls it back, and closes the connection.
 * Every method but ExcluirModeloPrecoRevenda rejects a zero Empresa or a blank Modelo with a
 * BeltaroException before touching the database, and most also reject a zero Revenda.
 */
using Dapper;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiModeloPrecoModulo : BaseModulo
    {
        public VeiModeloPrecoModulo() : this(null) { }

        /// <summary>
        /// The context given here is the DbContext used by every query, execute and transaction
        /// call below.
        /// </summary>
        public VeiModeloPrecoModulo(IMelveLinDbContext dbContext)
                : base(dbContext) { }

        /// <summary>
        /// Returns rows for every REVENDA of the given EMPRESA and MODELO, since Revenda is not in
        /// the WHERE clause; e.g. model "A" priced at revendas 1 and 2 of empresa 10 yields two
        /// rows.
        /// </summary>
        public List<VeiModeloPrecoModel> ObterModeloPrecoVenda(ObterModeloPrecoVendaRequestModel pFiltro)
        {
            // Zero is the only Empresa value rejected; any other number, negative included,
            // reaches the query.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!");
            }

            // The column aliases match VeiModeloPrecoModel property names, and :Empresa and
            // :Modelo take the request's properties of the same name.
            string sql = @"select EMPRESA Empresa,
                                    REVENDA Revenda,
                                    MODELO Modelo, 
                                    PRECO_PUBLICO PrecoPublico, 
                                    VAL_PINTURA_M ValorPinturaM, 
                                    VAL_PINTURA_P ValorPinturaP, 
                                    VAL_PINTURA_E ValorPinturaE
                              FROM VEI_MODELO_PRECO
                             WHERE EMPRESA = :Empresa
                                    AND MODELO = :Modelo";

            return DbContext.ObterLista<VeiModeloPrecoModel>(sql, pFiltro);
        }

        /// <summary>
        /// Filters on the full key (EMPRESA, REVENDA, MODELO); SalvarModeloPrecoRevenda uses the
        /// size of this result to choose between insert and update.
        /// </summary>
        public List<VeiModeloPrecoModel> ObterListaModeloPrecoVenda(ObterListaModeloPrecoVendaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!");
            }

            string sql = @"select EMPRESA Empresa,
                                    REVENDA Revenda,
                                    MODELO Modelo, 
                                    PRECO_PUBLICO PrecoPublico, 
                                    VAL_PINTURA_M ValorPinturaM, 
                                    VAL_PINTURA_P ValorPinturaP, 
                                    VAL_PINTURA_E ValorPinturaE
                              FROM VEI_MODELO_PRECO
                             WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND MODELO = :Modelo";

            // The optional transaction lets this read run inside a caller's transaction, so it
            // sees that transaction's earlier writes.
            return DbContext.ObterLista<VeiModeloPrecoModel>(sql, pFiltro, transaction);
        }

        /// <summary>
        /// Upserts one price row: zero rows found for the key leads to an insert, and anything else
        /// to an update of the price columns. Example: the first save of Empresa 1, Revenda 2,
        /// Modelo "A" inserts; saving it again with a new PrecoPublico updates that same row.
        /// </summary>
        public SalvarModeloPrecoRevendaResponseModel SalvarModeloPrecoRevenda(SalvarModeloPrecoRevendaRequestModel pFiltro, IDbTransaction transaction = null)
        {
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            if (string.IsNullOrWhiteSpace(pFiltro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!");
            }

            // Only the three key fields are copied, so the lookup ignores the price values being
            // saved.
            ObterListaModeloPrecoVendaRequestModel filtro = new ObterListaModeloPrecoVendaRequestModel
            {
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                Modelo = pFiltro.Modelo
            };

            // The existence check runs before an own transaction is opened, so in that case it
            // reads with a null transaction.
            List<VeiModeloPrecoModel> verificarExistenciaRegistro = ObterListaModeloPrecoVenda(filtro, transaction);

            // transacaoPropria records whether this call owns the transaction. Only then does it
            // commit, roll back and close the connection, leaving a caller's transaction open for
            // further work.
            bool transacaoPropria = transaction == null;
            if (transacaoPropria)
                transaction = DbContext.IniciaTransacao();

            try
            {
                // A null list takes the update branch, as does a list with one or more rows.
                if (verificarExistenciaRegistro != null && verificarExistenciaRegistro.Count == 0)
                    InsertModeloPrecoRevenda(pFiltro, transaction);
                else
                    UpdateModeloPrecoRevenda(pFiltro, transaction);

                // The commit comes only after the insert or update succeeded; a caller-owned
                // transaction is committed by the caller.
                if (transacaoPropria)
                    DbContext.CommitTransaction(transaction);
            }
            catch (Exception ex)
            {
                // Rolling back here undoes a partial write only when this call owns the
                // transaction; with a caller's transaction the caller decides.
                if (transacaoPropria)
                    DbContext.RollbackTransaction(transaction);
                // Validation errors from InsertModeloPrecoRevenda or UpdateModeloPrecoRevenda are
                // already BeltaroException and pass through, while database errors get wrapped.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
            finally
            {
                // Runs after the commit or rollback on both success and failure, but closes the
                // connection only for an own transaction.
                if (transacaoPropria)
                    DbContext.CloseConnection();
            }

            return new SalvarModeloPrecoRevendaResponseModel { Mensagem = "Registro salvo com sucesso" };
        }

        /// <summary>
        /// Repeats the key checks so that a direct call, not only one made through
        /// SalvarModeloPrecoRevenda, is rejected before the INSERT; price values are inserted
        /// unchecked.
        /// </summary>
        public void InsertModeloPrecoRevenda(SalvarModeloPrecoRevendaRequestModel registro, IDbTransaction transaction = null)
        {
            if (registro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (registro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            if (string.IsNullOrWhiteSpace(registro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!");
            }

            string sql = @"INSERT INTO VEI_MODELO_PRECO (EMPRESA
	                            ,REVENDA
	                            ,MODELO
	                            ,PRECO_PUBLICO
	                            ,VAL_PINTURA_M
	                            ,VAL_PINTURA_P
	                            ,VAL_PINTURA_E)
                                VALUES (:Empresa
                                    ,:Revenda
	                                ,:Modelo
	                                ,:PrecoPublico
	                                ,:ValorPinturaM
	                                ,:ValorPinturaP
                                    ,:ValorPinturaE)";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Sets only the four price columns, with the key columns in the WHERE clause alone, so a
        /// save never changes a row's key; a key with no row leaves the table unchanged.
        /// </summary>
        public void UpdateModeloPrecoRevenda(SalvarModeloPrecoRevendaRequestModel registro, IDbTransaction transaction = null)
        {
            if (registro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }

            if (registro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }

            if (string.IsNullOrWhiteSpace(registro.Modelo))
            {
                throw new BeltaroException("Nenhum modelo informado!");
            }

            string sql = @"UPDATE VEI_MODELO_PRECO
                                SET PRECO_PUBLICO = :PrecoPublico
	                                ,VAL_PINTURA_M = :ValorPinturaM
	                                ,VAL_PINTURA_P = :ValorPinturaP
	                                ,VAL_PINTURA_E = :ValorPinturaE
                                WHERE EMPRESA = :Empresa
	                                AND REVENDA = :Revenda
	                                AND MODELO = :Modelo";

            DbContext.Execute(sql, registro, transaction);
        }

        /// <summary>
        /// Deletes only a row whose seven columns all equal the request, so a row whose prices
        /// changed after the caller read them stays in place. The affected row count is not
        /// checked, and no key field is validated first.
        /// </summary>
        public void ExcluirModeloPrecoRevenda(ExcluirModeloPrecoRevendaRequestModel pFiltro)
        {
            // The delete always runs in a transaction of its own; no caller transaction is
            // accepted.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // A row with a NULL price column never matches, as SQL equality with NULL is not
                // true.
                string sqlExcluirModeloPrecoRevenda =
                    @"DELETE FROM VEI_MODELO_PRECO
                                    WHERE EMPRESA = :Empresa
                                        AND REVENDA = :Revenda
	                                    AND MODELO = :Modelo
                                        AND PRECO_PUBLICO = :PrecoPublico
                                        AND VAL_PINTURA_M = :ValorPinturaM
                                        AND VAL_PINTURA_P = :ValorPinturaP
                                        AND VAL_PINTURA_E = :ValorPinturaE";

                DbContext.Execute(sqlExcluirModeloPrecoRevenda, pFiltro, transaction);
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(null);

                // A BeltaroException is rethrown as it is. Any other exception is wrapped with a
                // short message, its full text and the current stack trace.
                throw ex is BeltaroException ? ex : new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()), ex.ToString(), new System.Diagnostics.StackTrace(true));
            }
            // Reached only when the delete did not throw, because the catch always rethrows after
            // its rollback.
            DbContext.CommitTransaction(null);
        }
    }
}
