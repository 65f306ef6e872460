using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The GM backlog lines of the orders (GMC_BACKLOG_PEDIDO).
    /// </summary>
    public class GmcBacklogPedidoModulo : BaseModulo
    {
        public GmcBacklogPedidoModulo() : this(null) { }

        public GmcBacklogPedidoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Deletes the rows of the order, in the caller's transaction.
        /// </summary>
        public void DeletaPedidosTabelaGmcBacklogPedido(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            const string sql = @"DELETE FROM GMC_BACKLOG_PEDIDO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND PEDIDO = :pedido";

            DbContext.Execute(sql, new { empresa, revenda, pedido }, transaction);
        }
    }
}
