/*
 * Looks up the opportunity sub-origin recorded on a vehicle's sales order, finding the dealer code
 * from the company and branch parameters.
 */
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Renault.Modulo
{
    public class RenSalesPedidoModulo : BaseModulo
    {
        public string ObterSubOrigemOportunidadeVeiculo(int empresa, int revenda, string chassi)
        {
            // Order dealer codes are the parameter code plus 7600000, so parameter 123 matches
            // order 7600123; orders with status 'C' are left out.
            var sql = @"select RSP.SUB_ORIGEM_OPORTUNIDADE 
                               from REN_SALES_PEDIDO RSP, 
                                    REN_PARAMETRO RP  
                              where RSP.NUMERO_DN = 7600000 + RP.NUMERO_DN 
                                and RP.EMPRESA    = :empresa
                                and RP.REVENDA    = :revenda
                                and RSP.CHASSI    = :chassi
                                and RSP.STATUS <> 'C' ";

            return base.DbContext.ExecuteScalar<string>(sql, new { empresa, revenda, chassi });
        }
    }
}
