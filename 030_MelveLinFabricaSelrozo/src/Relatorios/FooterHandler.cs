/*
 * Draws a "Página N" label in 6-point type near the bottom right of whichever page the received
 * iText document event refers to.
 */
using iText.Kernel.Events;
using iText.Kernel.Font;
using iText.Kernel.Pdf.Canvas;
using System.IO;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public class FooterHandler : IEventHandler
    {
        public void HandleEvent(Event @event)
        {
            PdfDocumentEvent docEvent = (PdfDocumentEvent)@event;
            var page = docEvent.GetPage();
            var pageNumber = docEvent.GetDocument().GetPageNumber(page);

            var pdfCanvas = new PdfCanvas(page);
            pdfCanvas.BeginText();
            try
            {
                pdfCanvas.SetFontAndSize(PdfFontFactory.CreateFont(), 6);
            }
            catch (IOException)
            {
                throw;
            }
            // PDF coordinates in points from the page's lower-left corner: 535 across, 20 up.
            pdfCanvas.MoveText(535,20);    
            pdfCanvas.ShowText($"Página {pageNumber}");
            pdfCanvas.EndText();
            pdfCanvas.Stroke();
            pdfCanvas.Release();
        }
    }
}
