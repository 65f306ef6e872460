using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The orders sent to GM (GMC_PEDIDO_TRANSMITIDO).
    /// </summary>
    public class GmcPedidoTransmitidoModulo : BaseModulo
    {
        public GmcPedidoTransmitidoModulo() : this(null) { }

        public GmcPedidoTransmitidoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Deletes the rows of the order, in the caller's transaction.
        /// </summary>
        public void DeletaPedidosTabelaGmcPedidoTransmitido(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            const string sql = @"DELETE FROM GMC_PEDIDO_TRANSMITIDO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND PEDIDO = :pedido";

            DbContext.Execute(sql, new { empresa, revenda, pedido }, transaction);
        }
    }
}
