/*
 * Cancels a parts order: it validates the order, reverses each item's still-open quantity in the
 * dealership stock counters, runs brand-specific follow-ups and then marks the items and the order
 * with situation '9'. The existence, Comlink, Drabetix, already-cancelled and invoice checks all
 * throw BeltaroException before any stock or status is changed, so a refused cancellation alters
 * nothing. Item processing then runs one item at a time, and the order header is updated last. The
 * caller passes in the Toyota suggestion lookup; the other collaborators are held as fields.
 */
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    public class PecPedidoCancelarModulo : BaseModulo
    {
        private readonly PecPedidoModulo pecPedidoModulo = new PecPedidoModulo();
        private readonly PecItemPedidoModulo pecItemPedidoModulo = new PecItemPedidoModulo();
        private readonly PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();
        private readonly OfiPecaPendenteModulo ofiPecaPendenteModulo = new OfiPecaPendenteModulo();
        private readonly OfiPecaSolicitadaModulo ofiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo();
        private readonly FatMovimentoCapaModulo fatMovimentoCapaModulo = new FatMovimentoCapaModulo();
        private readonly RenParametroModulo renParametroModulo = new RenParametroModulo();

        public void CancelarPedido(int empresa, int revenda, string pedido, IToySugestaoModulo toySugestaoModulo)
        {
            var pedidoPecasModel = pecPedidoModulo.ObterPedido(empresa, revenda, pedido);

            if (pedidoPecasModel == null)
            {
                throw new BeltaroException("Nenhum pedido encontrado com os dados informados.");
            }

            // Orders whose Comlink quotation number is above 1 are refused; a value of 0 or 1
            // passes.
            if (pedidoPecasModel.NumeroCotacaoComlink > 1)
            {
                throw new BeltaroException("Não é permitido o cancelamento de um pedido integrado com a Comlink.");
            }

            var revendaModulo = new GerRevendaModulo(empresa, revenda);
            var nisParametroModulo = new NisParametroModulo();
            // UtilizaRimDrabetix is called only for NISS dealerships, because && short-circuits.
            bool drabetixRimHabilitada = revendaModulo.Marca == "NISS"
                && nisParametroModulo.UtilizaRimDrabetix(empresa, revenda, null) == "S";

            if (drabetixRimHabilitada)
            {
                if (pecItemPedidoModulo.PossuiItensCancelados(empresa, revenda, pedido))
                {
                    throw new BeltaroException("Pedido já transmitido para a Drabetix. O cancelamento deve ser realizado no SAPPR.net.", null, 412);
                }

                // The length guard keeps Substring from throwing on codes shorter than three
                // characters; for example "RIM0042" is refused and "RI" passes.
                if (pedido.Length >= 3 && pedido.Substring(0, 3) == "RIM")
                {
                    throw new BeltaroException("Não é permitido o Cancelamento de Pedidos de Origem RIM Drabetix.", null, 412);
                }
            }

            // This check runs after the Drabetix checks, so a cancelled Drabetix RIM order reports the
            // Drabetix error instead.
            if (pedidoPecasModel.Situacao == '9')
            {
                throw new BeltaroException("Pedido já cancelado anteriormente.");
            }
            string marcaRevenda = new GerRevendaModulo(empresa, revenda).Marca;
            // If any pending workshop part of the order belongs to a consolidated invoice, the
            // whole cancellation stops before any stock is moved.
            var pecasPendentes = ofiPecaPendenteModulo.ObterListaOfiPecaPendentePedido(empresa, revenda, pedido);
            foreach (var itemPedido in pecasPendentes)
            {

                var fatMovimentoCapaModel = fatMovimentoCapaModulo.ObterFatMovimentoCapaItemPedido(empresa, revenda, pedido, itemPedido.ItemEstoque);
                if (fatMovimentoCapaModel != null)
                {
                    throw new BeltaroException($@"Não é possível cancelar o pedido [{pedido}] 
                                                Porque está vinculado a uma nota fiscal já consolidada.
                                                Número Nota Fiscal: [{fatMovimentoCapaModel.NumeroNotaFiscal}]
                                                Série Nota Fiscal: [{fatMovimentoCapaModel.SerieNotaFiscal}]           
                                                Tipo Transação: [{fatMovimentoCapaModel.TipoTransacao}]
                                                Contador: [{fatMovimentoCapaModel.Contador}]");
                }
            }
            var itensPedido = pecItemPedidoModulo.ObterListaPecItemPedido(empresa, revenda, pedido);
            foreach (var itemPedidoPecas in itensPedido)
            {

                // Reads the dealership's current ordered-quantity counter for this stock item,
                // using the "QTD_PEDIDA" key.
                var qtdePedida = pecItemRevendaModulo.ObterQuantidadeItem(empresa, revenda, itemPedidoPecas.ItemEstoque, "QTD_PEDIDA");
                // The quantity to reverse is ordered minus received, capped at the dealership
                // counter; for example, ordered 10, received 4 and counter 5 gives 6, which is
                // capped to 5.
                double qtdeCancelar = itemPedidoPecas.QtdePedida;
                qtdeCancelar -= itemPedidoPecas.QtdeBaixada;
                if (qtdeCancelar > qtdePedida)
                {
                    qtdeCancelar = qtdePedida;
                }

                // The 0.001 threshold skips zero, negative (over-received) and floating-point
                // residue amounts.
                if (qtdeCancelar > 0.001)
                {
                    // Passes the amount negated, for example -5 in the case above, under the
                    // "PEDIDO" and "BALCAO" labels.
                    pecItemRevendaModulo.MovimentaItem(itemPedidoPecas.Empresa, itemPedidoPecas.Revenda, itemPedidoPecas.ItemEstoque, "PEDIDO", "BALCAO", qtdeCancelar * -1);
                }

                // The Renault warranty parameter is queried again for each item. When it is on and
                // the order is type 'G', the requested warranty part for the item's contact is
                // also cancelled.
                if (marcaRevenda == "RENA" && renParametroModulo.UtilizaNovaGarantiaJalberex(empresa, revenda) && pedidoPecasModel.Tipo == 'G')
                {
                    ofiPecaSolicitadaModulo.CancelaPecaSolicGarantiaRenault(empresa, revenda, itemPedidoPecas.Contato, itemPedidoPecas.ItemEstoque);
                }
                if (marcaRevenda == "TOYO" && pedidoPecasModel.Tipo == '3')
                {
                    // The suggestion id is looked up again for each item. A positive id relinks
                    // that item's pending workshop part to the suggestion.
                    int idToySugestao = toySugestaoModulo.ObterToySugestaoPedido(empresa, revenda, pedido);

                    if (idToySugestao > 0)
                    {
                        ofiPecaPendenteModulo.AtualizaOfiPecaPendentePedido(empresa, revenda, pedido, itemPedidoPecas.ItemEstoque, idToySugestao);
                    }
                }

                // Items in situation 3 keep their status, and every other item becomes '9'.
                if (itemPedidoPecas.Situacao != 3)
                {
                    pecItemPedidoModulo.AlteraSituacaoItemPedido(itemPedidoPecas, '9');
                }
            }

            pecPedidoModulo.AlteraSituacaoPedido(empresa, revenda, pedido, '9');
        }
    }
}
