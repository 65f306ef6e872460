/*
 * Lists the ordered items for a set of purchase orders of one company and dealer, returned as
 * ScaSegmentoRjeModel rows through a single parameterised query.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;

using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaArquivoRecpenModulo : BaseModulo
    {
        public List<ScaSegmentoRjeModel> ObterListaSegmentoRje(ScaArquivoRecpenRequest filtro, IDbTransaction transaction = null)
        {
            // Yields one row per order item. QtdPedida comes from PEC_ITEM_REVENDA, the
            // dealer-wide record of the item, not from the order line, so the same item shows the
            // same quantity in every order. Rows where that quantity is zero are dropped, and the
            // DECIMAL(6,3) cast holds values up to 999.999.
            string sql = @" SELECT SP.NUMERO_DN Concessionaria,
 		 				 PP.DTA_EMISSAO DataPedido,
						 PIE.ITEM_ESTOQUE_PUB CodItem,
						 PP.PEDIDO Pedidos,
                         CAST (COALESCE(PIR.QTD_PEDIDA,0) AS DECIMAL(6,3)) QtdPedida
 						 FROM PEC_PEDIDO PP
     				 INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = PP.EMPRESA
	    					AND SP.REVENDA = PP.REVENDA)
      				 INNER JOIN PEC_ITEM_PEDIDO PIP ON (PIP.EMPRESA = PP.EMPRESA 
      					AND PIP.REVENDA = PP.REVENDA AND PIP.PEDIDO = PP.PEDIDO)			
						 INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIP.EMPRESA
      					AND PIE.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE)
						 INNER JOIN PEC_ITEM_REVENDA PIR  ON (PIR.EMPRESA = PIP.EMPRESA
      					AND PIR.REVENDA = PP.REVENDA AND PIR.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE)
					  WHERE PIR.QTD_PEDIDA <> 0 
						AND PP.EMPRESA = :Empresa
						AND PP.REVENDA = :Revenda 
                        AND PP.PEDIDO IN :Pedidos";

            return DbContext.ObterLista<ScaSegmentoRjeModel>(sql, new
            {
                filtro.Empresa,
                filtro.Revenda,
                filtro.Pedidos
            }, transaction);

        }

    }
}
