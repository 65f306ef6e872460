/*
 * Reads and writes rows of the JUN_PEDIDO_NF table, which ties an order (PEDIDO) to note data such
 * as number, series, transaction type and counter. Rows can be listed for a company and revenda,
 * or for one order within them, and one row can be fetched by order. Rows can also be inserted,
 * updated under their original EMPRESA, REVENDA and SEQUENCIA, or deleted as a whole order. Every
 * method builds SQL with colon binds and passes it, a parameter object and the optional
 * transaction to the inherited DbContext. Writes report their outcome as a Portuguese status
 * message derived from the affected-row count.
 */
using MelveLin.DTO.Models.Recapagem;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Recapagem.Modulos
{
    public class JunPedidoNfModulo : BaseModulo
    {
        /// <summary>
        /// The parameterless constructor chains with a null context, and the other constructor
        /// passes its context to BaseModulo unchanged.
        /// </summary>
        public JunPedidoNfModulo() : this(null) { }
        public JunPedidoNfModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }
        /// <summary>
        /// Broadest read: every row for the company and revenda across all orders, with no ordering
        /// given.
        /// </summary>
        public List<JunPedidoNfModel> ObterListaJunPedidoNf(int empresa,
                                                            int revenda,
                                                            DbTransaction transaction = null)
        {
            // Binds here are lowercase (:empresa, :revenda), unlike the PascalCase binds of the
            // insert and update. They line up with the member names of the anonymous object built
            // below.
            var sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               SEQUENCIA Sequencia,
                               PEDIDO Pedido,
                               NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                               SERIE_NOTA_FISCAL SerieNotaFiscal,
                               TIPO_TRANSACAO TipoTransacao,
                               CONTADOR Contador,
                               TIPO_NOTA TipoNota,
                               OBSERVACAO Observacao
                          FROM JUN_PEDIDO_NF
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";

            // The anonymous object takes its member names from the parameter names empresa and
            // revenda, so renaming a parameter also renames the bind it fills.
            return DbContext.ObterLista<JunPedidoNfModel>(sql, new { empresa, revenda }, transaction);
        }
        /// <summary>
        /// Overload that also filters by order number. It repeats the column list of the other
        /// reads, so a column change has to be made in all three SELECTs to keep the returned
        /// models alike.
        /// </summary>
        public List<JunPedidoNfModel> ObterListaJunPedidoNf(int empresa,
                                                                int revenda,
                                                                int pedido,
                                                                DbTransaction transaction = null)
        {
            var sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               SEQUENCIA Sequencia,
                               PEDIDO Pedido,
                               NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                               SERIE_NOTA_FISCAL SerieNotaFiscal,
                               TIPO_TRANSACAO TipoTransacao,
                               CONTADOR Contador,
                               TIPO_NOTA TipoNota,
                               OBSERVACAO Observacao
                          FROM JUN_PEDIDO_NF
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND PEDIDO = :pedido";

            return DbContext.ObterLista<JunPedidoNfModel>(sql, new { empresa, revenda, pedido }, transaction);
        }
        /// <summary>
        /// Filters by order only, without SEQUENCIA, which is the same filter as the order-specific
        /// list. How Obter handles several matching rows is decided by DbContext.
        /// </summary>
        public JunPedidoNfModel ObterRegistroJunPedidoNf(int empresa, int revenda, int pedido, DbTransaction transaction = null)
        {
            var sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               SEQUENCIA Sequencia,
                               PEDIDO Pedido,
                               NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                               SERIE_NOTA_FISCAL SerieNotaFiscal,
                               TIPO_TRANSACAO TipoTransacao,
                               CONTADOR Contador,
                               TIPO_NOTA TipoNota,
                               OBSERVACAO Observacao
                          FROM JUN_PEDIDO_NF
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND PEDIDO = :pedido";

            return DbContext.Obter<JunPedidoNfModel>(sql, new { empresa, revenda, pedido }, transaction);
        }

        public string CriaRegistroJunPedidoNf(JunPedidoNfModel registro, DbTransaction transaction = null)
        {
            var sql = @"INSERT INTO JUN_PEDIDO_NF (EMPRESA,
                                                   REVENDA,
                                                   SEQUENCIA,
                                                   PEDIDO,
                                                   NUMERO_NOTA_FISCAL,
                                                   SERIE_NOTA_FISCAL,
                                                   TIPO_TRANSACAO,
                                                   CONTADOR,
                                                   TIPO_NOTA,
                                                   OBSERVACAO)
                                           VALUES (:Empresa,
                                                   :Revenda,
                                                   :Sequencia,
                                                   :Pedido,
                                                   :NumeroNotaFiscal,
                                                   :SerieNotaFiscal,
                                                   :TipoTransacao,
                                                   :Contador,
                                                   :TipoNota,
                                                   :Observacao)";

            // Zero or fewer affected rows gives the "nothing saved" text, and any positive count
            // gives the success text.
            if (DbContext.Execute(sql, registro, transaction) <= 0)
            {
                return "Nenhum registro foi gravado";
            }
            return "Registro gravado com sucesso";
        }

        public string AlteraRegistroJunPedidoNf(JunPedidoNfModel registro, JunPedidoNfBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            // Every column is rewritten, PEDIDO included, but only EMPRESA, REVENDA and SEQUENCIA
            // locate the row. Because PEDIDO is not in the WHERE clause, the update can reassign a
            // note row to another order. Example: original key (1, 2, 5) with registro.Pedido 40
            // moves row 5 to order 40.
            var sql = @"UPDATE JUN_PEDIDO_NF SET EMPRESA = :Empresa,
                                                 REVENDA = :Revenda,
                                                 SEQUENCIA = :Sequencia,
                                                 PEDIDO = :Pedido,
                                                 NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
                                                 SERIE_NOTA_FISCAL = :SerieNotaFiscal,
                                                 TIPO_TRANSACAO = :TipoTransacao,
                                                 CONTADOR = :Contador,
                                                 TIPO_NOTA = :TipoNota,
                                                 OBSERVACAO = :Observacao
                         WHERE EMPRESA = :OriginalEmpresa
                           AND REVENDA = :OriginalRevenda
                           AND SEQUENCIA = :OriginalSequencia";

            // JunPedidoNfUpdateModel merges the new values with identificadorRegistro so that the
            // Original binds read the old key.
            if (DbContext.Execute(sql, new JunPedidoNfUpdateModel(registro, identificadorRegistro), transaction) <= 0)
            {
                return "Nenhum registro foi atualizado";
            }
            return "Registro atualizado com sucesso";
        }
        
        public string DeletaRegistroJunPedidoNfPorPedido(int empresa, int revenda, int pedido, DbTransaction transaction = null)
        {
            var sql = @"DELETE FROM JUN_PEDIDO_NF
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND PEDIDO = :pedido";
            // Removes every note row of the order, however many there are. A count of 3 still
            // returns the singular success message, while 0 means no row matched.
            if (DbContext.Execute(sql, new { empresa, revenda, pedido }, transaction) <= 0)
            {
                return "Nenhum registro foi excluído";
            }
            return "Registro excluído com sucesso";
        }
    }
}
