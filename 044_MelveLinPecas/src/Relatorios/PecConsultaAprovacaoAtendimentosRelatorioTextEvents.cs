/*
 * Draws the fixed page frame of the counter-service report on every PDF page through iTextSharp's
 * page events. The constructor stores the header text and option flags. OnOpenDocument creates the
 * font, the direct-content canvas and the footer template that OnEndPage reuses, so the event must
 * be registered on the writer before the document is opened. At the end of each page, OnEndPage
 * builds a header table and a nine-column caption row, draws a footer rule with the user name, and
 * writes the two tables down from the top of the page.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;

namespace MelveLin.Pecas.Relatorios
{
    public class PecConsultaAprovacaoAtendimentosRelatorioTextEvents : PdfPageEventHelper
    {
        private PdfContentByte cb;
        private PdfTemplate footerTemplate;
        private BaseFont bf;
        private string NomeEmpresa;
        private string RazaoSocial;
        private string NomeUsuario;
        private DateTime DataEmissaoRelatorio;
        private string ColunaSaldo;
        private bool IntegraAutoBusca;
        private bool IntegraPedidoRim;

        public PecConsultaAprovacaoAtendimentosRelatorioTextEvents(string nomeEmpresa,
                                                                   string razaoSocial,
                                                                   string nomeUsuario,
                                                                   bool integraAutoBusca,
                                                                   bool integraPedidoRim,
                                                                   bool detalharAtendimento,
                                                                   DateTime? dataProcessamento)
        {
            NomeEmpresa = nomeEmpresa;
            RazaoSocial = razaoSocial;
            NomeUsuario = nomeUsuario;
            // The date falls back to the current time when the object is built, not when each page
            // ends, so every page shows the same date.
            DataEmissaoRelatorio = dataProcessamento ?? DateTime.Now;
            // A single space rather than a label keeps the caption cell non-empty while the column
            // stays in the layout.
            ColunaSaldo = (detalharAtendimento ? "SALDO AD." : " ");
            IntegraAutoBusca = integraAutoBusca;
            IntegraPedidoRim = integraPedidoRim;
        }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                base.OnOpenDocument(writer, document);
                // Helvetica with CP1252 is not embedded and covers the accented Portuguese
                // captions such as "Página" and "RELATÓRIO".
                this.bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
                cb = writer.DirectContent;
                // OnEndPage places this template at the footer position on every page.
                footerTemplate = cb.CreateTemplate(100, 100);
            }
            catch (Exception e)
            {
                // Any failure here is only written to the console and is not rethrown.
                Console.Write(e.Message);
            }
        }

        /// <summary>
        /// Builds a full-width cell holding a black line separator, spanning the given number of
        /// columns and 1 point high, to serve as a horizontal rule between header rows.
        /// </summary>
        private PdfPCell DesenhaLinha(int colunas)
        {
            PdfPCell linha = new PdfPCell(new Paragraph(new Chunk(new iTextSharp.text.pdf.draw.LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6))));
            // A border value of 1 is the top edge only.
            linha.Border = 1;
            linha.Colspan = colunas;
            linha.FixedHeight = 1f;
            return linha;
        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);


            // Montagem do cabeçalho
            PdfPTable tableHeader = new PdfPTable(3) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = document.Right - document.Left, LockedWidth = true };
            // The widths are relative and get scaled to the locked total width; for example, with
            // 756 points available the first column gets 616/756 of it, which is 616 points.
            tableHeader.SetWidths(new float[] { 616, 48, 92 });
            Font fontHeader = new Font(bf) { Size = 12, Color = BaseColor.BLACK };
            Font fontLinhaPequena = new Font(bf) { Size = 10, Color = BaseColor.BLACK };

            // The two rules stacked at the top give a double line above the company name.
            tableHeader.AddCell(DesenhaLinha(3));
            tableHeader.AddCell(DesenhaLinha(3));
            tableHeader.AddCell(new PdfPCell(new Paragraph(NomeEmpresa, fontHeader)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16 });
            tableHeader.AddCell(new PdfPCell(new Paragraph("Página: ", fontLinhaPequena)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 16 });
            // PageNumber is the number of the page that is ending, so each page shows its own
            // number.
            tableHeader.AddCell(new PdfPCell(new Paragraph(writer.PageNumber.ToString(), fontLinhaPequena)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 16 });
            tableHeader.AddCell(new PdfPCell(new Paragraph(RazaoSocial, fontHeader)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17 });
            tableHeader.AddCell(new PdfPCell(new Paragraph("Data: ", fontLinhaPequena)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 17 });
            tableHeader.AddCell(new PdfPCell(new Paragraph(DataEmissaoRelatorio.ToString("dd/MM/yyyy"), fontLinhaPequena)) { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_RIGHT, FixedHeight = 17 });
            tableHeader.AddCell(DesenhaLinha(3));
            tableHeader.AddCell(new PdfPCell(new Paragraph("RELATÓRIO DE ATENDIMENTOS BALCÃO", fontHeader)) { Border = 0, Colspan = 3, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 18 });
            tableHeader.AddCell(DesenhaLinha(3));


            // Montagem do corpo
            PdfPTable tableBody = new PdfPTable(9) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = document.Right - document.Left, LockedWidth = true };
            float spaceComparador = IntegraPedidoRim ? 60 : 0;
            // When IntegraPedidoRim is set, 60 points move from CLIENTE to the fourth column: 205
            // and 111 instead of 265 and 51. The total stays 868, so the other columns keep their
            // share.
            tableBody.SetWidths(new float[] { 60, 67, 265 - spaceComparador, 51 + spaceComparador, 115, 64, 45, 109, 92 });
            Font fontLinha = new Font(bf) { Size = 8, Color = BaseColor.BLACK };
            // A border value of 2 draws only the bottom edge, which underlines each caption.
            tableBody.AddCell(new PdfPCell(new Paragraph("EMP/REV", fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 14f });
            tableBody.AddCell(new PdfPCell(new Paragraph("CONTATO", fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 14f });
            tableBody.AddCell(new PdfPCell(new Paragraph("CLIENTE", fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 14f });
            // When both flags are true, ORDER ID wins the caption, but the width shift above still
            // follows IntegraPedidoRim alone.
            if (IntegraAutoBusca)
            {
                tableBody.AddCell(new PdfPCell(new Paragraph("ORDER ID", fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 14f });
            }
            else if (IntegraPedidoRim)
            {
                tableBody.AddCell(new PdfPCell(new Paragraph("PEDIDO RIM", fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 14f });
            }
            else
            {
                // The blank caption keeps the row at nine cells, so the later captions stay
                // aligned with the nine widths.
                tableBody.AddCell(new PdfPCell(new Paragraph(" ", fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 14f });
            }
            tableBody.AddCell(new PdfPCell(new Paragraph("DATA/HORA", fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 14f });
            tableBody.AddCell(new PdfPCell(new Paragraph("VALIDADE", fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 14f });
            tableBody.AddCell(new PdfPCell(new Paragraph("DIAS A.", fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 14f });
            tableBody.AddCell(new PdfPCell(new Paragraph(ColunaSaldo, fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_LEFT, FixedHeight = 14f });
            tableBody.AddCell(new PdfPCell(new Paragraph("VALOR", fontLinha)) { Border = 2, BorderWidthBottom = 2, Colspan = 1, Rowspan = 1, VerticalAlignment = Element.ALIGN_MIDDLE, HorizontalAlignment = Element.ALIGN_CENTER, FixedHeight = 14f });


            // Montagem do rodapé
            cb.MoveTo(10, 40);
            // The footer rule runs at y = 40, inset 10 points from each side edge of the page.
            cb.LineTo(document.PageSize.Width - 10, 40);
            cb.Stroke();

            cb.BeginText();
            cb.SetFontAndSize(bf, 11);
            // The name is measured at the same size it is drawn, so the text can be right-aligned.
            float len = bf.GetWidthPoint(NomeUsuario, 11);
            // The starting x is the right edge minus 15 minus the text width, so the name ends 15
            // points from the right edge at 27 points above the bottom.
            cb.SetTextMatrix(document.PageSize.GetRight(15 + len), document.PageSize.GetBottom(27));
            cb.ShowText(NomeUsuario);
            cb.EndText();
            // The template sits at the same point where the name begins.
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + len), document.PageSize.GetBottom(27));


            // Configuração da impressão do header
            tableHeader.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30, writer.DirectContent);

            // Configuração da impressão do body
            tableBody.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30 - tableHeader.CalculateHeights(), writer.DirectContent);
        }
    }
}
