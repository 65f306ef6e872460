using iTextSharp.text;
using iTextSharp.text.pdf;

namespace MelveLin.Application.VEP.Modulo.Expedicao
{
    /// <summary>
    /// The rectangle form of ColumnText.SetSimpleColumn the label code calls; the served iTextSharp
    /// (the LGPL 4.1.6 port) takes the four corners only.
    /// </summary>
    public static class ColumnTextExtensions
    {
        /// <summary>
        /// Sets the column to the rectangle's area (lower left to upper right corner).
        /// </summary>
        public static void SetSimpleColumn(this ColumnText column, Rectangle rect)
        {
            column.SetSimpleColumn(rect.Left, rect.Bottom, rect.Right, rect.Top);
        }
    }
}
