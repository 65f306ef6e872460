using iTextSharp.text.pdf;

namespace MelveLin.Pecas.Relatorios
{
    /// <summary>
    /// The parameterless CalculateHeights the parts reports call (iText 5), in the form the
    /// served iTextSharp.LGPLv2.Core gives it: CalculateHeights(firsttime), where true computes
    /// the heights of every row again, as the parameterless call does.
    /// </summary>
    public static class PdfPTableExtensions
    {
        public static float CalculateHeights(this PdfPTable table)
        {
            return table.CalculateHeights(true);
        }
    }
}
