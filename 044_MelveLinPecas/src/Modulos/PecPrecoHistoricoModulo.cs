/*
 * Reads and writes a per-item public price history in PEC_PRECO_HISTORICO, keyed by company, stock
 * item and price date. ListaPrecoHistorico returns one item's entries, and GravaPrecoHistorico
 * checks whether a row for the exact date exists and then runs either an UPDATE or an INSERT. Both
 * methods run through the inherited DbContext and pass along an optional transaction, so the check
 * and the write can share one transaction.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public class PecPrecoHistoricoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, leaving its handling to BaseModulo.
        /// </summary>
        public PecPrecoHistoricoModulo() : this(null)
        {
        }

        public PecPrecoHistoricoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Retorna Lista de PrecoHistorico
        /// </summary>
        public List<PecPrecoHistoricoModel> ListaPrecoHistorico(int empresa, int codigoItem, IDbTransaction transaction = null)
        {
            string sql = @"SELECT
                        EMPRESA Empresa,
                        ITEM_ESTOQUE CodigoItem,
                        DTA_PRECO DataPreco,
                        PRECO_PUBLICO PrecoPublico
                    FROM PEC_PRECO_HISTORICO
                    WHERE EMPRESA = :empresa
                        AND ITEM_ESTOQUE = :codigoItem
                    ORDER BY DTA_PRECO DESC";

            // Rows are sorted by DTA_PRECO DESC, so element 0 is the latest price; for example,
            // entries for three dates come back newest first.
            var lista = DbContext.ObterLista<PecPrecoHistoricoModel>(sql, new { empresa = empresa, codigoItem = codigoItem }, transaction);

            // A null result becomes an empty list, so callers can iterate without checking for
            // null.
            if (lista == null) lista = new List<PecPrecoHistoricoModel>();

            return lista;
        }

        public void GravaPrecoHistorico(int Empresa, int CodigoItem, decimal PrecoPublico, DateTime DataPreco, IDbTransaction transaction = null)
        {
            string strSQLCount =
            @"SELECT 1
                        FROM PEC_PRECO_HISTORICO
                        WHERE EMPRESA = :Empresa
                        AND ITEM_ESTOQUE = :CodigoItem
                        AND DTA_PRECO = :DataPreco";

            // count > 0 only when a row matches this company, item and exact DataPreco value. This
            // lookup sits outside the try, so its errors reach the caller unwrapped.
            int count = DbContext.ObterScalar<int>(strSQLCount, new { Empresa, CodigoItem, DataPreco }, transaction);

            string sql;

            if (count > 0)
                sql = @"UPDATE PEC_PRECO_HISTORICO 
                                SET PRECO_PUBLICO = :PrecoPublico
                                WHERE EMPRESA = :Empresa
                                AND ITEM_ESTOQUE = :CodigoItem
                                AND DTA_PRECO = :DataPreco";
            else
                sql = @"INSERT INTO PEC_PRECO_HISTORICO (EMPRESA, ITEM_ESTOQUE, DTA_PRECO, PRECO_PUBLICO)
                                VALUES (:Empresa, :CodigoItem, :DataPreco, :PrecoPublico)";

            try
            {
                DbContext.Execute(sql, new { Empresa, CodigoItem, DataPreco, PrecoPublico }, transaction);
            }
            catch (Exception ex)
            {
                // Only a failed UPDATE or INSERT is wrapped, carrying the item code and the
                // original message.
                throw new BeltaroException(ex, $"Falha ao gravar histórico de preço do item: {CodigoItem}", ex.Message);
            }

        }
    }
}
