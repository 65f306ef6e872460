/*
 * Sets an e-commerce order's fulfilment status in PEC_PEDIDO_ECOMMERCE, "INVOICED" by default, and
 * stamps it with the current local time.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Infra.Modulos;
using System;

namespace MelveLin.Pecas.Modulos
{
    public class PecPedidoEcommerceModulo : BaseModulo, IPecPedidoEcommerceModulo
    {
        public void FechaPedidoEcommerce(int empresa, int revenda, string orderId, string status = "INVOICED")
        {
            // A null or blank order id makes the call do nothing and raises no error.
            if (!string.IsNullOrWhiteSpace(orderId))
            {
                string sql = @" update PEC_PEDIDO_ECOMMERCE 
                                 set FULFILLMENT_STATUS = :status, 
                                     FULFILLMENT_UPDATE = :dtaAtualizacao      
                               where REVENDA = :revenda
                                 and EMPRESA = :empresa
                                 and ID_ECOMMERCE = :orderId ";

                // A zero result, as when no row matches the company, dealership and e-commerce id,
                // raises ArgumentException.
                if (DbContext.Execute(sql, new
                {
                    status,
                    revenda,
                    empresa,
                    orderId,
                    dtaAtualizacao = DateTime.Now
                }) == 0)
                {
                    throw new ArgumentException("Erro ao atualizar PecItemRevenda [FechaPedidoEcommerce]");
                }

            }
        }
    }
}
