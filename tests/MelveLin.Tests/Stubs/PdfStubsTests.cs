/*
 * Two tests write PDFs into memory through report code, then read the bytes back with an
 * iTextSharp reader. Each checks the %PDF header and searches the raw page content for the
 * expected strings. The first builds a two-page report that has a footer handler registered for
 * END_PAGE before anything is laid out. The second passes two shelf-label items through RetornaPDF
 * and expects every bound field on page one. Page text is the page's content stream decoded as
 * Latin-1, so only text written as literal strings in that stream can be found.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Beltaro.Automotivo.Relatorios.Data.Modulos;
using Beltaro.Automotivo.Relatorios.Data.Reports.Pecas.EtiquetaPrateleiraPecas;
using Beltaro.Automotivo.Relatorios.DTO.Requests;
using iText.Kernel.Colors;
using iText.Kernel.Events;
using iText.Kernel.Pdf;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using MelveLin.Fabrica.Selrozo.Relatorios;
using Xunit;
using SharpReader = iTextSharp.text.pdf.PdfReader;

namespace MelveLin.Tests.Stubs
{
    /// <summary>PDFs written through the project's own report code on the iText 7 and DevExpress stand-ins.</summary>
    public class PdfStubsTests
    {
        /// <summary>A report built the way the Selrozo reports build theirs, on the project's Report base.</summary>
        private sealed class FichaReport : Report
        {
            /// <summary>
            /// All content is added in the constructor, so it is already in place when GeneratePdf
            /// runs. The area break before the last paragraph puts "Segunda folha" on a second
            /// page, which gives the two pages the test counts.
            /// </summary>
            public FichaReport(PdfDocument pdfDoc) : base(pdfDoc)
            {
                SetTopMargin(10);
                Add(new Paragraph("FORMULARIO TEST-DRIVE").SetTextAlignment(TextAlignment.CENTER).SetFontSize(14).SetBold());
                var table = new Table(2, true);
                table.AddCell(new Cell(1, 1).Add(new Paragraph("Ficha:")).SetFontSize(10).SetBorder(Border.NO_BORDER));
                table.AddCell(new Cell(1, 1).Add(new Paragraph("12345")).SetFontSize(10).SetBorder(Border.NO_BORDER));
                // The cell spans one row and two columns, so the plate text fills a row of its own
                // under the "Ficha:" and "12345" pair.
                table.AddCell(new Cell(1, 2).Add(new Paragraph("Placa ABC1D23")).SetBackgroundColor(WebColors.GetRGBColor("#D3D3D3")));
                Add(table);
                Add(new AreaBreak(AreaBreakType.NEXT_PAGE));
                Add(new Paragraph("Segunda folha"));
            }
        }

        /// <summary>
        /// PdfReader pages are 1-based. The bytes are the page's uncompressed content stream, and
        /// Latin-1 maps each byte to one char, so literal ASCII text survives unchanged.
        /// </summary>
        private static string PageText(SharpReader reader, int page) =>
            Encoding.Latin1.GetString(reader.GetPageContent(page));

        [Fact]
        public void Report_with_FooterHandler_writes_a_readable_pdf_with_its_texts_and_page_numbers()
        {
            using var ms = new MemoryStream();
            var pdf = new PdfDocument(new PdfWriter(ms));
            // The handler is attached before the report adds content, so it runs as each page
            // ends. The "gina 1" and "gina 2" checks below match only the tail of the footer text
            // it writes.
            pdf.AddEventHandler(PdfDocumentEvent.END_PAGE, new FooterHandler());

            new FichaReport(pdf).GeneratePdf();
            // MemoryStream.ToArray still returns the data after the stream has been closed, so the
            // bytes can be taken after generation.
            byte[] bytes = ms.ToArray();

            Assert.Equal("%PDF", Encoding.ASCII.GetString(bytes, 0, 4));
            var reader = new SharpReader(bytes);
            // Two pages: the one before the NEXT_PAGE area break and the one after it.
            Assert.Equal(2, reader.NumberOfPages);
            string first = PageText(reader, 1);
            Assert.Contains("FORMULARIO TEST-DRIVE", first);
            Assert.Contains("12345", first);
            Assert.Contains("Placa ABC1D23", first);
            Assert.Contains("gina 1", first);
            Assert.Contains("Segunda folha", PageText(reader, 2));
            Assert.Contains("gina 2", PageText(reader, 2));
        }

        [Fact]
        public void Shelf_label_report_RetornaPDF_prints_each_label_with_its_bound_fields()
        {
            var request = new EtiquetaPrateleiraPecasRequest
            {
                ItensEtiqueta = new List<RetornaPecasGrupoEtiqueta>
                {
                    new RetornaPecasGrupoEtiqueta { ItemEdicao = "0101-A", LocacaoTexto = "99 04 010 G 001", DesItemEstoque = "FILTRO DE OLEO" },
                    new RetornaPecasGrupoEtiqueta { ItemEdicao = "0202-B", LocacaoTexto = "12 01 002 A 003", DesItemEstoque = "PASTILHA FREIO" },
                },
            };

            // RetornaPDF takes a list of requests and returns the finished PDF as bytes.
            byte[] bytes = new PimacoA4260_A4360_Report().RetornaPDF(new List<EtiquetaPrateleiraPecasRequest> { request });

            Assert.Equal("%PDF", Encoding.ASCII.GetString(bytes, 0, 4));
            // Only page one is read, so both labels and all three fields of each must land on the
            // first page.
            string text = PageText(new SharpReader(bytes), 1);
            foreach (var expected in new[] { "0101-A", "99 04 010 G 001", "FILTRO DE OLEO", "0202-B", "12 01 002 A 003", "PASTILHA FREIO" })
                Assert.Contains(expected, text);
        }
    }
}
