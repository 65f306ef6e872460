/*
 * Updates the FOR_SALES_PEDIDO record of a DMS order: it writes a new status, sets STATUS_ENVIO to
 * 'A', and copies the planned delivery date from VEI_AGENDA_ENTREGA.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.Fabrica.Ford.Modulo
{
    [SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Necessário para o módulo.")]
    public class ForSalesPedidoModulo : BaseModulo
    {
        public ForSalesPedidoModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {

        }

        public void AtualizaPedidoSalesFord(int empresa, int revenda, int pedido, string status, IDbTransaction transaction = null)
        {

            // An incoming "Entrega" is stored as "Billed". Any other status, null included, is
            // written unchanged.
            status = (status == "Entrega") ? "Billed" : status;


            // The same :pedido value matches both NUMERO_DMS and AE.PROPOSTA. The NUMERO_DN filter
            // limits the update to DNs configured for this empresa and revenda with
            // UTILIZA_SALES_FORCE = 'S'. If no agenda row matches, the subquery yields null and
            // DATA_ENTREGA becomes null.
            string sql = @"UPDATE FOR_SALES_PEDIDO SP SET 
                                   SP.STATUS = :status, 
                                   SP.STATUS_ENVIO = 'A',
                                   DATA_ENTREGA = (SELECT AE.DTA_ENTREGA_PREVISTA FROM VEI_AGENDA_ENTREGA AE WHERE AE.PROPOSTA = :pedido)
                             WHERE SP.NUMERO_PEDIDO_DMS = :pedido 
                               AND SP.NUMERO_DN IN (SELECT FP.NUMERO_DN FROM FOR_PARAMETRO FP WHERE FP.EMPRESA = :empresa AND FP.REVENDA = :revenda AND FP.UTILIZA_SALES_FORCE = 'S')";

            DbContext.Execute(sql, new { empresa, revenda, pedido, status }, transaction);

        }
    }
}
