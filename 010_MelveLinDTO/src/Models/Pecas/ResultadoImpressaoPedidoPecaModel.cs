/*
 * Collects what a printed parts order needs: the parts lines, the minimum-value and lot summaries,
 * the order data and the totals. Every member starts as a new empty instance, so a new object can
 * be filled or read without null checks unless a caller assigns null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class ResultadoImpressaoPedidoPecaModel
    {
        #region Atributos

        public List<RelatorioImpressaoPedidoPecaDadosPecasPedidoModel> ListaPecasPedidos { get; set; } = new List<RelatorioImpressaoPedidoPecaDadosPecasPedidoModel>();

        public List<RelatorioImpressaoPedidoPecaResumoValorMinimoModel> ListaResumoValorMinimo { get; set; } = new List<RelatorioImpressaoPedidoPecaResumoValorMinimoModel>();

        public List<RelatorioImpressaoPedidoPecaResumoLoteModel> ListaResumoLote { get; set; } = new List<RelatorioImpressaoPedidoPecaResumoLoteModel>();

        public RelatorioImpressaoPedidoPecaDadosPedidoModel DadosPedido { get; set; } = new RelatorioImpressaoPedidoPecaDadosPedidoModel();

        public RelatorioImpressaoPedidoPecaTotalizadorModel Totalizador { get; set; } = new RelatorioImpressaoPedidoPecaTotalizadorModel();

        #endregion
    }
}
