/*
 * A page event handler that draws the same header and footer on each page of the separation
 * report. The constructor stores the company name, legal name, user name and emission time.
 * OnOpenDocument creates the Helvetica font, the direct content layer and a template, which
 * OnEndPage then uses. At each page end it writes a header table near the top with names, page
 * number, date and title. It also draws a footer line with the user's name at the lower right.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;

namespace MelveLin.Pecas.Relatorios
{
    public class PecRelatorioSeparacaoAutoBuscaTextEvents : PdfPageEventHelper
    {
        private PdfContentByte cb;
        private PdfTemplate footerTemplate;
        private BaseFont bf;
        private string NomeEmpresa;
        private string RazaoSocial;
        private string NomeUsuario;
        private DateTime DataEmissaoRelatorio;

        public PecRelatorioSeparacaoAutoBuscaTextEvents(string nomeEmpresa, string razaoSocial, string nomeUsuario, DateTime? dataProcessamento)
        {
            NomeEmpresa = nomeEmpresa;
            RazaoSocial = razaoSocial;
            NomeUsuario = nomeUsuario;
            // The time is fixed when the event is built, so every page shows the same date and
            // time.
            DataEmissaoRelatorio = dataProcessamento ?? DateTime.Now;
        }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                base.OnOpenDocument(writer, document);
                // CP1252 encoding lets the Portuguese accented text be shown with the built-in
                // Helvetica font.
                bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                cb = writer.DirectContent;
                footerTemplate = cb.CreateTemplate(100, 100);
            }
            catch (Exception ex)
            {
                // An exception here is written to the console and not rethrown, so document
                // opening carries on.
                Console.Write(ex.Message);
            }
        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            // The table is built again on each page, because the page number cell changes.
            PdfPTable projectDetailTable = new PdfPTable(3)
            {
                HorizontalAlignment = 0,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            // These widths add up to 713 and are scaled to the margin width (565 on A4). The first
            // column gets about 422.
            projectDetailTable.SetWidths(new float[] { 533, 45, 135 });

            Font headerFont = new Font(bf) { Size = 12, Color = BaseColor.BLACK };
            Font bodyFontBold = new Font(bf) { Size = 10, Color = BaseColor.BLACK };
            Font bodyFont = new Font(bf)
            {
                Size = 10,
                Color = BaseColor.BLACK
            };

            projectDetailTable.AddCell(new PdfPCell(new Paragraph(NomeEmpresa, headerFont))
            {
                Border = Rectangle.TOP_BORDER,
                BorderWidth = 1,
                VerticalAlignment = Element.ALIGN_CENTER,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 18f
            });
            projectDetailTable.AddCell(new PdfPCell(new Paragraph("Página: ", bodyFontBold))
            {
                Border = Rectangle.TOP_BORDER,
                BorderWidth = 1,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 18f
            });
            // writer.PageNumber is the page being finished, so each page shows its own number.
            projectDetailTable.AddCell(new PdfPCell(new Paragraph(writer.PageNumber.ToString(), bodyFont))
            {
                Border = Rectangle.TOP_BORDER,
                BorderWidth = 1,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_CENTER,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 18f
            });
            projectDetailTable.AddCell(new PdfPCell(new Paragraph(RazaoSocial, headerFont))
            {
                Border = Rectangle.NO_BORDER,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 19f
            });
            projectDetailTable.AddCell(new PdfPCell(new Paragraph("Data: ", bodyFontBold))
            {
                Border = Rectangle.NO_BORDER,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 19f
            });
            projectDetailTable.AddCell(new PdfPCell(new Paragraph(DataEmissaoRelatorio.ToString("dd/MM/yyyy  HH:mm:ss"), bodyFont))
            {
                Border = Rectangle.NO_BORDER,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_TOP,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 19f
            });
            projectDetailTable.AddCell(new PdfPCell(new Paragraph("Relatório Para Separação de Peças do Auto Busca FORD", headerFont))
            {
                Border = Rectangle.TOP_BORDER | Rectangle.BOTTOM_BORDER,
                Colspan = 5,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_CENTER,
                HorizontalAlignment = Element.ALIGN_LEFT,
                BorderWidth = 1,
                FixedHeight = 18f
            });

            int alturaDoRodapeValor = 27;

            // The rule runs from 10 points inside each page edge at y = 41, just under the body's
            // bottom margin of 42.
            cb.MoveTo(10, alturaDoRodapeValor + 14);
            cb.LineTo(document.PageSize.Width - 10, alturaDoRodapeValor + 14);
            cb.Stroke();

            cb.BeginText();
            cb.SetFontAndSize(bf, 8);
            // The text is placed so its right edge lands 15 points from the page's right edge. For
            // a name 60 points wide on A4, x = 595 - 75 = 520. The template is added at that same
            // point.
            float textBase = bf.GetWidthPoint(NomeUsuario, 8);
            cb.SetTextMatrix(document.PageSize.GetRight(15 + textBase), document.PageSize.GetBottom(27));
            cb.ShowText(NomeUsuario);
            cb.EndText();

            // add the footer
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + textBase), document.PageSize.GetBottom(alturaDoRodapeValor));

            // Rows 0 to -1 write every row, with the table's top-left corner at the left margin
            // and 30 points below the page top.
            projectDetailTable.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30, writer.DirectContent);
            projectDetailTable.CalculateHeights();
        }


    }
}
