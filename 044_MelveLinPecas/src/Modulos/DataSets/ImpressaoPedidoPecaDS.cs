/*
 * Builds the report data set for printing a parts order. It has six named tables, one per section,
 * each typed by the model whose rows fill it. The constructor creates every table and adds it to
 * Tables, so all six exist as soon as the object does. The typed properties and the Tables
 * collection point at the same instances, so filling a table through a property fills the one a
 * reader finds by name.
 */
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the ImpressaoPedidoPeca report (RelatorioImpressaoPedidoPecaModulo): tables DadosIniciais, DadosPedido,
    /// DadosPecasPedido, DadosResumoLote, DadosResumoValorMinimo, DadosTotalizador, each with the columns of the model it is
    /// filled from.
    /// </summary>
    public class ImpressaoPedidoPecaDS : DataSet
    {
        public TabelaRelatorio<RelatorioImpressaoPedidoPecaDadosIniciaisModel> DadosIniciais { get; }
        public TabelaRelatorio<RelatorioImpressaoPedidoPecaDadosPedidoModel> DadosPedido { get; }
        public TabelaRelatorio<RelatorioImpressaoPedidoPecaDadosPecasPedidoModel> DadosPecasPedido { get; }
        public TabelaRelatorio<RelatorioImpressaoPedidoPecaResumoLoteModel> DadosResumoLote { get; }
        public TabelaRelatorio<RelatorioImpressaoPedidoPecaResumoValorMinimoModel> DadosResumoValorMinimo { get; }
        public TabelaRelatorio<RelatorioImpressaoPedidoPecaTotalizadorModel> DadosTotalizador { get; }

        public ImpressaoPedidoPecaDS()
        {
            // The data set name and each table name are set here as literal strings; anything that
            // reads this data set by name depends on these exact strings.
            DataSetName = "ImpressaoPedidoPecaDS";
            DadosIniciais = new TabelaRelatorio<RelatorioImpressaoPedidoPecaDadosIniciaisModel>("DadosIniciais");
            // Each table is added right after it is created, so the property and its Tables entry
            // are the same object, and the tables sit in Tables in this order.
            Tables.Add(DadosIniciais);
            DadosPedido = new TabelaRelatorio<RelatorioImpressaoPedidoPecaDadosPedidoModel>("DadosPedido");
            Tables.Add(DadosPedido);
            DadosPecasPedido = new TabelaRelatorio<RelatorioImpressaoPedidoPecaDadosPecasPedidoModel>("DadosPecasPedido");
            Tables.Add(DadosPecasPedido);
            DadosResumoLote = new TabelaRelatorio<RelatorioImpressaoPedidoPecaResumoLoteModel>("DadosResumoLote");
            Tables.Add(DadosResumoLote);
            DadosResumoValorMinimo = new TabelaRelatorio<RelatorioImpressaoPedidoPecaResumoValorMinimoModel>("DadosResumoValorMinimo");
            Tables.Add(DadosResumoValorMinimo);
            DadosTotalizador = new TabelaRelatorio<RelatorioImpressaoPedidoPecaTotalizadorModel>("DadosTotalizador");
            Tables.Add(DadosTotalizador);
        }
    }
}
