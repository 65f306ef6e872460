/*
 * Sets up a PDF report over a PedidoDeVendaModel; the constructor stores the model and sets
 * margins, then calls Body, so the layout happens during construction.
 */
using iText.Kernel.Pdf;
using iText.Layout.Element;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Relatorios;

namespace MelveLin.CRM.Compartilhado
{
    public partial class PropostaCompraVeiculoReport : Report
    {
        private readonly PedidoDeVendaModel _model;

        /// <summary>
        /// Paired sizes per section: the highlight size is larger than the body size, such as 10
        /// against 7.
        /// </summary>
        private const int fontSizeDadosRevendaDestaque = 10,
                                    fontSizeDadosRevendaCorpo = 7,
                                    fontSizePedidoVeiculoDestaque = 12,
                                    fontSizeDadosClienteDestaque = 12,
                                    fontSizeDadosClienteCorpo = 7,
                                    fontSizeInformacoesAdicionais = 6;

        public PropostaCompraVeiculoReport(PedidoDeVendaModel model, PdfDocument pdfDoc) : base(pdfDoc)
        {
            // Assigned before Body is called, so the model is already set when Body runs.
            _model = model;
            base.SetMargins(5, 5, 5, 5);

            Body();
        }
    }
}
