/*
 * Reads and writes rows of the JUN_PEDIDO_ITEM table, whose rows are identified by EMPRESA,
 * REVENDA, PEDIDO and SEQUENCIA. Each method keeps its SQL text with colon-prefixed bind names. It
 * passes that text, a parameter object and the optional transaction to the DbContext inherited
 * from BaseModulo, which runs the statement. Reads return models. Inserts and updates return a
 * Portuguese status message, which they choose from the affected-row count.
 */
using MelveLin.DTO.Models.Recapagem;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Recapagem.Modulos
{
    public partial class JunPedidoItemModulo : BaseModulo
    {
        /// <summary>
        /// The parameterless constructor chains to the other one with a null context, so DbContext
        /// is whatever BaseModulo makes of null. The second constructor hands the given context
        /// straight to BaseModulo.
        /// </summary>
        public JunPedidoItemModulo() : this(null) { }
        public JunPedidoItemModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }
        /// <summary>
        /// Returns every item of one order, narrowed by company, revenda and order number.
        /// SEQUENCIA is not filtered, so all sequences of the order come back. No ORDER BY is
        /// given, so the database decides the row order. The optional transaction is passed
        /// unchanged to DbContext, which lets this read run inside the caller's transaction.
        /// </summary>
        public List<JunPedidoItemModel> ObterListaJunPedidoItem(int empresa,
                                                                int revenda,
                                                                int pedido,
                                                                DbTransaction transaction = null)
        {
            // Each column is aliased to the PascalCase name that the INSERT and UPDATE below also
            // use as their bind names.
            var sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               PEDIDO Pedido,
                               SEQUENCIA Sequencia,
                               CODIGO_ITEM_ALVODOR CodigoItemAlvodor,
                               DESCRICAO Descricao,
                               ITEM_ESTOQUE ItemEstoque,
                               SERVICO Servico,
                               QUANTIDADE Quantidade,
                               VAL_UNITARIO ValUnitario,
                               VAL_TOTAL ValTotal,
                               VAL_DESCONTO ValDesconto,
                               OBSERVACAO Observacao,
                               ID_MOVIMENTACAO_ALVODOR IdMovimentacaoAlvodor,
                               UNIDADE_MEDIDA_ALVODOR UnidadeMedidaAlvodor
                          FROM JUN_PEDIDO_ITEM
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND PEDIDO = :Pedido";

            // The anonymous object's members Empresa, Revenda and Pedido are spelled to match the
            // :Empresa, :Revenda and :Pedido binds above. Keep both sides in step when editing
            // either.
            return DbContext.ObterLista<JunPedidoItemModel>(sql, new { Empresa = empresa, Revenda = revenda, Pedido = pedido }, transaction);
        }

        public JunPedidoItemModel ObterRegistroJunPedidoItem(JunPedidoItemBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            // Filters on all four key columns. The values for the four binds are read from
            // identificadorRegistro's Empresa, Revenda, Pedido and Sequencia members.
            var sql = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               PEDIDO Pedido,
                               SEQUENCIA Sequencia,
                               CODIGO_ITEM_ALVODOR CodigoItemAlvodor,
                               DESCRICAO Descricao,
                               ITEM_ESTOQUE ItemEstoque,
                               SERVICO Servico,
                               QUANTIDADE Quantidade,
                               VAL_UNITARIO ValUnitario,
                               VAL_TOTAL ValTotal,
                               VAL_DESCONTO ValDesconto,
                               OBSERVACAO Observacao,
                               ID_MOVIMENTACAO_ALVODOR IdMovimentacaoAlvodor,
                               UNIDADE_MEDIDA_ALVODOR UnidadeMedidaAlvodor
                          FROM JUN_PEDIDO_ITEM
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND PEDIDO = :Pedido
                           AND SEQUENCIA = :Sequencia";

            return DbContext.Obter<JunPedidoItemModel>(sql, identificadorRegistro, transaction);
        }

        public string CriaRegistroJunPedidoItem(JunPedidoItemModel registro, DbTransaction transaction = null)
        {
            var sql = @"INSERT INTO JUN_PEDIDO_ITEM (EMPRESA,
                                                     REVENDA,
                                                     PEDIDO,
                                                     SEQUENCIA,
                                                     CODIGO_ITEM_ALVODOR,
                                                     DESCRICAO,
                                                     ITEM_ESTOQUE,
                                                     SERVICO,
                                                     QUANTIDADE,
                                                     VAL_UNITARIO,
                                                     VAL_TOTAL,
                                                     VAL_DESCONTO,
                                                     OBSERVACAO,
                                                     ID_MOVIMENTACAO_ALVODOR,
                                                     UNIDADE_MEDIDA_ALVODOR)
                                            VALUES (:Empresa,
                                                    :Revenda,
                                                    :Pedido,
                                                    :Sequencia,
                                                    :CodigoItemAlvodor,
                                                    :Descricao,
                                                    :ItemEstoque,
                                                    :Servico,
                                                    :Quantidade,
                                                    :ValUnitario,
                                                    :ValTotal,
                                                    :ValDesconto,
                                                    :Observacao,
                                                    :IdMovimentacaoAlvodor,
                                                    :UnidadeMedidaAlvodor)";

            // Execute's result is treated as the affected-row count. Zero or less yields the
            // "nothing saved" text, and any positive count yields the success text. Callers learn
            // the outcome only by comparing the returned string.
            if (DbContext.Execute(sql, registro, transaction) <= 0)
            {
                return "Nenhum registro foi gravado";
            }
            return "Registro gravado com sucesso";
        }
        
        public string AlteraRegistroJunPedidoItem(JunPedidoItemModel registro, JunPedidoItemBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            // The SET list rewrites every column, key columns included, while the WHERE clause
            // matches the Original binds, so a row can be moved to a new key. Example:
            // identificadorRegistro with Sequencia 1 and registro with Sequencia 2 finds the row
            // at sequence 1 and stores it as sequence 2.
            var sql = @"UPDATE JUN_PEDIDO_ITEM SET EMPRESA = :Empresa,
                                                   REVENDA = :Revenda,
                                                   PEDIDO = :Pedido,
                                                   SEQUENCIA = :Sequencia,
                                                   CODIGO_ITEM_ALVODOR = :CodigoItemAlvodor,
                                                   DESCRICAO = :Descricao,
                                                   ITEM_ESTOQUE = :ItemEstoque,
                                                   SERVICO = :Servico,
                                                   QUANTIDADE = :Quantidade,
                                                   VAL_UNITARIO = :ValUnitario,
                                                   VAL_TOTAL = :ValTotal,
                                                   VAL_DESCONTO = :ValDesconto,
                                                   OBSERVACAO = :Observacao,
                                                   ID_MOVIMENTACAO_ALVODOR = :IdMovimentacaoAlvodor,
                                                   UNIDADE_MEDIDA_ALVODOR = :UnidadeMedidaAlvodor
                                             WHERE EMPRESA = :OriginalEmpresa
                                               AND REVENDA = :OriginalRevenda
                                               AND PEDIDO = :OriginalPedido
                                               AND SEQUENCIA = :OriginalSequencia";

            // JunPedidoItemUpdateModel is built from both arguments and has to supply the new
            // values under plain names and the old key under the Original names. Passing the same
            // key in both changes only the non-key columns.
            if (DbContext.Execute(sql, new JunPedidoItemUpdateModel(registro, identificadorRegistro), transaction) <= 0)
            {
                return "Nenhum registro foi atualizado";
            }
            return "Registro atualizado com sucesso";
        }
    }
}
