/*
 * Reads RIM transfer orders through the contact rows in CAC_CONTATO. A contact links to
 * NIS_RIM_TRANSFERENCIA by matching EMPRESA and REVENDA and by CD_PEDIDO_RIM equal to CD_PEDIDO.
 * One query goes from a contact to its order's items, and the other goes from an order code back
 * to client and contact. The class declares no constructor, so it relies on the parameterless
 * BaseModulo constructor for DbContext, and neither query passes a transaction.
 */
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    public class NisRimTransferenciaModulo : BaseModulo
	{
        /// <summary>
        /// Filters CAC_CONTATO by the model's Empresa, Revenda and Contato. It then returns every
        /// transfer line whose CD_PEDIDO equals a matching contact's CD_PEDIDO_RIM under the same
        /// EMPRESA and REVENDA. A contact without a linked order yields no rows.
        /// </summary>
        public List<NisRimTransferenciaResponse> ObterTransferenciaDrabetix(NisRimTransferenciaModel model)
        {
            var query = $@"SELECT NIS.CD_PEDIDO Pedido,
                                  NIS.CD_PEDIDO_ITEM PedidoItem,
                                  NIS.CD_BIR_ORIGEM BirOrigem,
                                  NIS.CD_BIR_DESTINO BirDestino,
                                  NIS.ORIGEM_ITEM OrigemItem,
                                  NIS.CD_ITEM Item,
                                  NIS.DESC_ITEM Descricao,
                                  NIS.TIPO_PEDIDO TipoPedido,
                                  NIS.TIPO_SOLCITACAO TipoSolicitacao
                           FROM NIS_RIM_TRANSFERENCIA NIS, CAC_CONTATO CAC 
                           WHERE CAC.EMPRESA = :Empresa
                             AND CAC.REVENDA = :Revenda
                             AND CAC.CONTATO = :Contato
                             and NIS.EMPRESA = CAC.EMPRESA 
                             AND NIS.REVENDA = CAC.REVENDA 
                             AND  NIS.CD_PEDIDO = CAC.CD_PEDIDO_RIM";

            return DbContext.ObterLista<NisRimTransferenciaResponse>(query, new {
                                                                             Empresa = model.Empresa,
                                                                             Revenda = model.Revenda,
                                                                             Contato = model.Contato
                                                                         });
        }

        /// <summary>
        /// Performs the reverse lookup. For the given order code within EMPRESA and REVENDA, it
        /// returns the CLIENTE and CONTATO columns from the same join as
        /// ObterTransferenciaDrabetix, where a contact's CD_PEDIDO_RIM points at that order.
        /// </summary>
        public ObterClienteCDPedidoModel ObterClienteCDPedido(int empresa, int revenda, string pedido)
        {
            var query = $@"SELECT CLIENTE Cliente, CONTATO Contato
                           FROM NIS_RIM_TRANSFERENCIA NIS, CAC_CONTATO CAC 
                           WHERE CAC.EMPRESA = :empresa 
                           AND CAC.REVENDA = :revenda 
                           AND NIS.CD_PEDIDO = :pedido 
                           and NIS.EMPRESA = CAC.EMPRESA 
                           AND NIS.REVENDA = CAC.REVENDA 
                           AND NIS.CD_PEDIDO = CAC.CD_PEDIDO_RIM";

            return DbContext.Obter<ObterClienteCDPedidoModel>(query, new
            {
                empresa,
                revenda,
                pedido
            });
        }
    }
}
