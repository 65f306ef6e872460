using iTextSharp.text;
using iTextSharp.text.pdf;

namespace MelveLin.Application.CRM.Relatorios
{
    /// <summary>
    /// Table event of the client block of the financial report: one rectangle around the whole
    /// table, from the outer left to the outer right edge and from the top of the first row to the
    /// bottom of the last; the rows inside get no lines of their own.
    /// </summary>
    class FinanceiroRelatorioTableBorderMakerCliente : IPdfPTableEvent
    {
        BaseColor _borderColor;
        float _borderWidth;

        public FinanceiroRelatorioTableBorderMakerCliente(BaseColor borderColor, float borderWidth)
        {
            _borderColor = borderColor;
            _borderWidth = borderWidth;
        }

        public void TableLayout(PdfPTable table, float[][] widths, float[] heights, int headerRows, int rowStart, PdfContentByte[] canvases)
        {
            PdfContentByte content = canvases[PdfPTable.LINECANVAS];
            content.SaveState();
            content.SetLineWidth(_borderWidth);
            content.SetColorStroke(_borderColor);

            float[] primeiraLinha = widths[0];
            float x1 = primeiraLinha[0];
            float x2 = primeiraLinha[primeiraLinha.Length - 1];
            // heights has one more entry than there are rows: the first is the top of the table
            // and the last the bottom of its last row.
            float y1 = heights[0];
            float y2 = heights[heights.Length - 1];

            content.Rectangle(x1, y1, x2 - x1, y2 - y1);
            content.Stroke();

            content.RestoreState();
        }
    }
}
