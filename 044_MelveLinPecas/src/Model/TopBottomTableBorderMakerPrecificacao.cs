/*
 * iText helpers for the pricing PDF table. TopBottomTableBorderMakerPrecificacao implements
 * IPdfPTableEvent; when it is set as a table's event, it strokes an outline around each row after
 * layout. RetornaColunaTabelaPrecificacao builds cells with only half-point black left and right
 * borders. Used together, they give each cell vertical rules and each row a box.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace MelveLin.Pecas.Model
{
    internal class TopBottomTableBorderMakerPrecificacao : IPdfPTableEvent
    {
        private readonly BaseColor _borderColor;
        private readonly float _borderWidth;

        public TopBottomTableBorderMakerPrecificacao(BaseColor borderColor, float borderWidth)
        {
            _borderColor = borderColor;
            _borderWidth = borderWidth;
        }

        public void TableLayout(PdfPTable table, float[][] widths, float[] heights, int headerRows, int rowStart, PdfContentByte[] canvases)
        {
            // LINECANVAS is drawn above the cell backgrounds, so the white fill does not cover
            // these strokes.
            PdfContentByte canvas = canvases[PdfPTable.LINECANVAS];

            // SaveState and RestoreState keep this line width and colour from carrying over to
            // later drawing on the same canvas.
            canvas.SaveState();
            canvas.SetLineWidth(_borderWidth);
            canvas.SetColorStroke(_borderColor);

            int index = 0;

            // widths holds one array of column x-boundaries per row, and heights holds one more
            // y-boundary than there are rows, so heights[index + 1] stays in range; boundaries 36,
            // 136, 236 and 336 give x = 36 and width = 300.
            foreach (var rowBounds in widths)
            {
                float x = rowBounds[0];
                float width = rowBounds[rowBounds.Length - 1] - x;
                float y = heights[index];
                float height = heights[index + 1] - y;

                canvas.Rectangle(x, y, width, height);
                canvas.Stroke();

                index++;
            }

            canvas.RestoreState();
        }


        /// <summary>
        /// A cell with iText's default left alignment.
        /// </summary>
        public static PdfPCell RetornaColunaTabelaPrecificacao(string texto) => RetornaColunaTabelaPrecificacao(texto, Element.ALIGN_LEFT);

        public static PdfPCell RetornaColunaTabelaPrecificacao(string texto, int alinhamentoLetra, BaseColor cor = null)
        {
            // BaseColor cannot be a compile-time default, so a null argument is replaced with
            // white here.
            cor = cor ?? new BaseColor(255, 255, 255);
            PdfPCell coluna = new PdfPCell(new Phrase(texto, new Font(Font.HELVETICA, 8)))
            {
                HorizontalAlignment = alinhamentoLetra,
                VerticalAlignment = Element.ALIGN_MIDDLE,
            };

            coluna.BackgroundColor = cor;
            // NO_BORDER clears every side, and setting the left and right widths then turns only
            // those two sides back on at 0.5 points.
            coluna.Border = PdfPCell.NO_BORDER;
            coluna.BorderColorLeft = BaseColor.BLACK;
            coluna.BorderWidthLeft = 0.5f;
            coluna.BorderColorRight = BaseColor.BLACK;
            coluna.BorderWidthRight = 0.5f;

            return coluna;

        }
    }
}
