/*
 * Wraps an iText layout Document around a PdfDocument. GeneratePdf closes it, which completes the
 * PDF output.
 */
using iText.Kernel.Pdf;
using iText.Layout;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public class Report : Document
    {
        // CONSTRUTOR
        protected Report(PdfDocument pdfDoc) : base(pdfDoc)
        {
        }

        // METODOS
        public void GeneratePdf()
        {
            Close();
        }
    }
}
