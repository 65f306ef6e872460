// Stand-in for iTextSharp 5's PdfTextExtractor (iTextSharp.text.pdf.parser.PdfTextExtractor), which the
// LGPL iTextSharp 4.1.6 port (iTextSharp.LGPLv2.Core) does not have. Only the member the project calls.
// The text is really read: the page is copied out of the PdfReader with iTextSharp's PdfCopy and its
// text taken, in content order, by PdfPig (Apache-2.0).
using System.IO;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace iTextSharp.text.pdf
{
    public static class PdfTextExtractor
    {
        /// <summary>The text of page pageNumber (from 1) of the reader's document.</summary>
        public static string GetTextFromPage(PdfReader reader, int pageNumber)
        {
            byte[] pagina;
            using (var saida = new MemoryStream())
            {
                var documento = new Document();
                var copia = new PdfCopy(documento, saida);
                documento.Open();
                copia.AddPage(copia.GetImportedPage(reader, pageNumber));
                documento.Close();
                pagina = saida.ToArray();
            }

            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(pagina))
            {
                return ContentOrderTextExtractor.GetText(pdf.GetPage(1));
            }
        }
    }
}
