/*
 * Draws a fixed header, a column-heading block and a page-number footer onto every page of a PDF
 * report through iTextSharp page events. OnOpenDocument runs once when the document opens and
 * prepares three shared fields: the font `bf`, the writer's direct content `cb` and the small
 * template `footerTemplate`. OnEndPage relies on those fields and fires each time a page is
 * finished. On each call it builds two tables from `_model` and constant labels, strokes two
 * horizontal rules and writes the page number. Everything is drawn on top of the page content at
 * absolute coordinates measured from the page edges.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using System;
using System.IO;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Registered on a PdfWriter as its page event handler; the header values come from the model
    /// passed to the constructor, so one instance serves one report.
    /// </summary>
    class ToyRelatorioClientesAgendadosPreOSITextEvents : PdfPageEventHelper
    {
        // This is the contentbyte object of the writer
        PdfContentByte cb;
        /// <summary>
        /// 50 x 50 template placed on every page directly after the "Página N" text; it is created
        /// once and the same instance is added to every page.
        /// </summary>
        PdfTemplate footerTemplate;
        /// <summary>
        /// Stays null until OnOpenDocument succeeds; the footer needs it both to draw text and to
        /// measure the text width.
        /// </summary>
        BaseFont bf = null;

        /// <summary>
        /// Cabeçalho e rodape
        /// </summary>
        public ToyRelatorioClientesAgendadosPreOSModel.ToyRelatorioClientesAgendadosPreOSCabecalho _model;

        /// <summary>
        /// Stores the model as given. OnEndPage reads TipoManutencao, OrdenacaoRelatorio and
        /// PreOsOrdemServico through member access without null checks, so those three must be
        /// non-null before the first page ends. Concessionaria and RazaoSocial may be null because
        /// they fall back to an empty string.
        /// </summary>
        public ToyRelatorioClientesAgendadosPreOSITextEvents(ToyRelatorioClientesAgendadosPreOSModel.ToyRelatorioClientesAgendadosPreOSCabecalho Model)
        {
            this._model = Model;
        }

        /// <summary>
        /// Runs once, before any OnEndPage call, so the fields set here are ready for every page.
        /// </summary>
        public override void OnOpenDocument(PdfWriter writer, iTextSharp.text.Document document)
        {
            // A DocumentException or IOException is swallowed here. Any field assigned after the
            // throwing line keeps its earlier value, and OnEndPage then works with those values.
            try
            {
                // Helvetica is one of the standard PDF fonts, so it is referenced rather than
                // embedded. CP1252 covers the accented characters in "Página".
                bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
                cb = writer.DirectContent;
                // The template is created from the same direct content that the footer draws on,
                // so it belongs to this writer.
                footerTemplate = cb.CreateTemplate(50, 50);
            }
            catch (DocumentException)
            {
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Rebuilds both tables from scratch on each call, so no layout state carries over between
        /// pages. DateTime.Now is read again for each page, which means the timestamp can differ
        /// from page to page.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, iTextSharp.text.Document document)
        {
            base.OnEndPage(writer, document);

            // All four fonts use the default family and differ only in size: 7 for column
            // headings, 8 for the filter line, 10 for the header names and 14 for the title.
            Font footerTxt = new Font();
            footerTxt.Size = 7;
            Font footerTxtVin = new Font();
            footerTxtVin.Size = 8;
            Font footerCab = new Font();
            footerCab.Size = 10;
            Font footerTitle = new Font();
            footerTitle.Size = 14;

            // The 822 widths are provisional, because both tables get the page width minus 20 just
            // before they are written. pdfTab has 10 equal columns. pdfTani has 18 columns whose
            // relative widths are set below.
            PdfPTable pdfTab = new PdfPTable(10) { HorizontalAlignment = 0, TotalWidth = 822f, LockedWidth = true };
            PdfPTable pdfTani = new PdfPTable(18) { HorizontalAlignment = 0, TotalWidth = 822f, LockedWidth = true };
            // The array length must equal the 18 columns. The widths are relative and add up to
            // 505, so "Nome Cliente" (50) gets 50/505 of the table; at 822 wide that is about 81.4
            // units.
            pdfTani.SetWidths(new float[] {
                25, 15, 50 , 35, 35, 40, 45, 30, 15, 20, 50, 25, 25, 15, 25, 15, 20, 20
            });

            // Empty single-column spacer with a fixed height of 15. The same instance is added
            // twice to finish the second header row.
            PdfPCell cell = new PdfPCell(new Phrase(new Paragraph()));
            cell.Border = Rectangle.NO_BORDER;
            cell.FixedHeight = 15;

            // Empty row spanning all 10 columns, used as a gap under the title.
            PdfPCell cell1 = new PdfPCell(new Phrase(new Paragraph()));
            cell1.Border = Rectangle.NO_BORDER;
            cell1.Colspan = 10;
            cell1.FixedHeight = 15;
            
            // The 8-column dealer cell and the 2-column date cell together fill the 10 columns of
            // the first row.
            PdfPCell cell2 = new PdfPCell(new Phrase(new Paragraph(_model.Concessionaria ?? string.Empty, footerCab)))
            {
                Rowspan = 1,
                Colspan = 8
            };
            cell2.Border = Rectangle.NO_BORDER;

            // Uses the current culture's default date and time format, so the output depends on
            // the machine's settings.
            PdfPCell cell3 = new PdfPCell(new Phrase(new Paragraph(DateTime.Now.ToString(), footerCab)))
            {
                Rowspan = 1,
                Colspan = 2
            };
            cell3.Border = Rectangle.NO_BORDER;
            cell3.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;

            // The company name takes 8 columns; the two 1-column spacers added after it complete
            // the second row.
            PdfPCell cell4 = new PdfPCell(new Phrase(new Paragraph(_model.RazaoSocial ?? string.Empty, footerCab)))
            {
                Rowspan = 1,
                Colspan = 8
            };
            cell4.Border = Rectangle.NO_BORDER;

            PdfPCell cell5 = new PdfPCell(new Phrase(new Paragraph("Relatório Clientes Agendados c/ Pre-OS", footerTitle)))
            {
                Rowspan = 1,
                Colspan = 10
            };
            cell5.Border = Rectangle.NO_BORDER;
            cell5.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            cell5.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            // Cell order decides the rows. Row 1 is cell2 and cell3, row 2 is cell4 and two
            // spacers, row 3 is the title across 10 columns, and row 4 is the empty gap. The
            // filter cells added later form row 5.
            pdfTab.AddCell(cell2);
            pdfTab.AddCell(cell3);
            pdfTab.AddCell(cell4);
            pdfTab.AddCell(cell);
            pdfTab.AddCell(cell);
            pdfTab.AddCell(cell5);
            pdfTab.AddCell(cell1);

            // PDF coordinates start at the bottom-left corner. This rule runs 72 units below the
            // top edge, inset 10 units from each side.
            cb.MoveTo(10, document.PageSize.Height - 72);
            cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 72);
            cb.Stroke();



            // Both dates are written with the fixed dd/MM/yyyy pattern, whatever the culture.
            PdfPCell cell8 = new PdfPCell(new Phrase(new Paragraph(
                $"Período: {_model.DataInicio.ToString("dd/MM/yyyy")} até {_model.DataFim.ToString("dd/MM/yyyy")} ",
                footerTxtVin)))
            {
                Rowspan = 1,
                Colspan = 2
            };
            cell8.Border = Rectangle.NO_BORDER;
            cell8.FixedHeight = 15;
            cell8.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            // The filter cells take 2 + 2 + 3 + 3 = 10 columns, so they fill exactly one row of
            // pdfTab.
            PdfPCell cell9 = new PdfPCell(new Phrase(new Paragraph($"Tipo de Manutenção: {_model.TipoManutencao.TipoManutencao} - {_model.TipoManutencao.Descricao}", footerTxtVin)))
            {
                Rowspan = 1,
                Colspan = 2
            };
            cell9.Border = Rectangle.NO_BORDER;
            cell9.FixedHeight = 15;
            cell9.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            cell9.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell10 = new PdfPCell(new Phrase(new Paragraph($"Ordem do relatório: {_model.OrdenacaoRelatorio.OrdenacaoRelatorio} - {_model.OrdenacaoRelatorio.Descricao}", footerTxtVin)))
            {
                Rowspan = 1,
                Colspan = 3
            };
            cell10.Border = Rectangle.NO_BORDER;
            cell10.FixedHeight = 15;
            cell10.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            cell10.VerticalAlignment = PdfPCell.ALIGN_CENTER;
            
            PdfPCell cell11 = new PdfPCell(new Phrase(new Paragraph($"Pre-OS/Ordem de Serviço: {_model.PreOsOrdemServico.PreOsOrdemServico} - {_model.PreOsOrdemServico.Descricao}", footerTxtVin)))
            {
                Rowspan = 1,
                Colspan = 3
            };
            cell11.Border = Rectangle.NO_BORDER;
            cell11.FixedHeight = 15;
            cell11.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
            cell11.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            // Adds row 5 of pdfTab, the line describing the report filters.
            pdfTab.AddCell(cell8);
            pdfTab.AddCell(cell9);

            pdfTab.AddCell(cell10);
            pdfTab.AddCell(cell11);

            // The 18 single-column headings from here to cell33 fill the first row of pdfTani
            // exactly. Each is matched to the width at the same position in the SetWidths array.
            PdfPCell cell12 = new PdfPCell(new Phrase(new Paragraph("Dt.Agenda", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell12.Border = Rectangle.NO_BORDER;
            cell12.FixedHeight = 15;
            cell12.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell13 = new PdfPCell(new Phrase(new Paragraph("Hora", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell13.Border = Rectangle.NO_BORDER;
            cell13.FixedHeight = 15;
            cell13.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell14 = new PdfPCell(new Phrase(new Paragraph("Nome Cliente", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell14.Border = Rectangle.NO_BORDER;
            cell14.FixedHeight = 15;
            cell14.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell15 = new PdfPCell(new Phrase(new Paragraph("CPF/CNPJ", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell15.Border = Rectangle.NO_BORDER;
            cell15.FixedHeight = 15;
            cell15.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell20 = new PdfPCell(new Phrase(new Paragraph("Telefone/Cel", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell20.Border = Rectangle.NO_BORDER;
            cell20.FixedHeight = 15;
            cell20.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell21 = new PdfPCell(new Phrase(new Paragraph("Nome Vendedor", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell21.Border = Rectangle.NO_BORDER;
            cell21.FixedHeight = 15;
            cell21.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell22 = new PdfPCell(new Phrase(new Paragraph("Modelo", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell22.Border = Rectangle.NO_BORDER;
            cell22.FixedHeight = 15;
            cell22.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell23 = new PdfPCell(new Phrase(new Paragraph("Recurso", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell23.Border = Rectangle.NO_BORDER;
            cell23.FixedHeight = 15;
            cell23.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell24 = new PdfPCell(new Phrase(new Paragraph("T.Est.", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell24.Border = Rectangle.NO_BORDER;
            cell24.FixedHeight = 15;
            cell24.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell25 = new PdfPCell(new Phrase(new Paragraph("Pre-OS", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell25.Border = Rectangle.NO_BORDER;
            cell25.FixedHeight = 15;
            cell25.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell26 = new PdfPCell(new Phrase(new Paragraph("Chassis", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell26.Border = Rectangle.NO_BORDER;
            cell26.FixedHeight = 15;
            cell26.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell27 = new PdfPCell(new Phrase(new Paragraph("Placa", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell27.Border = Rectangle.NO_BORDER;
            cell27.FixedHeight = 15;
            cell27.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell28 = new PdfPCell(new Phrase(new Paragraph("Dt.Prev.", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell28.Border = Rectangle.NO_BORDER;
            cell28.FixedHeight = 15;
            cell28.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell29 = new PdfPCell(new Phrase(new Paragraph("Hora", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell29.Border = Rectangle.NO_BORDER;
            cell29.FixedHeight = 15;
            cell29.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell30 = new PdfPCell(new Phrase(new Paragraph("Prev.Ent.", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell30.Border = Rectangle.NO_BORDER;
            cell30.FixedHeight = 15;
            cell30.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell31 = new PdfPCell(new Phrase(new Paragraph("Hora", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell31.Border = Rectangle.NO_BORDER;
            cell31.FixedHeight = 15;
            cell31.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell32 = new PdfPCell(new Phrase(new Paragraph("Vr.MO", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell32.Border = Rectangle.NO_BORDER;
            cell32.FixedHeight = 15;
            cell32.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell33 = new PdfPCell(new Phrase(new Paragraph("Vr.Peças", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 1
            };
            cell33.Border = Rectangle.NO_BORDER;
            cell33.FixedHeight = 15;
            cell33.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            // The order of these calls sets the column order, and it must stay aligned with the
            // SetWidths array.
            pdfTani.AddCell(cell12);
            pdfTani.AddCell(cell13);
            pdfTani.AddCell(cell14);
            pdfTani.AddCell(cell15);
            pdfTani.AddCell(cell20);
            pdfTani.AddCell(cell21);
            pdfTani.AddCell(cell22);
            pdfTani.AddCell(cell23);
            pdfTani.AddCell(cell24);
            pdfTani.AddCell(cell25);
            pdfTani.AddCell(cell26);
            pdfTani.AddCell(cell27);
            pdfTani.AddCell(cell28);
            pdfTani.AddCell(cell29);
            pdfTani.AddCell(cell30);
            pdfTani.AddCell(cell31);
            pdfTani.AddCell(cell32);
            pdfTani.AddCell(cell33);



            // The second heading row spans 4 + 4 + 2 + 2 + 6 = 18 columns, so these five cells
            // make exactly one full row.
            PdfPCell cell40 = new PdfPCell(new Phrase(new Paragraph("E-Mail", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 4
            };
            cell40.Border = Rectangle.NO_BORDER;
            cell40.FixedHeight = 15;
            cell40.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell41 = new PdfPCell(new Phrase(new Paragraph("Recall", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 4
            };
            cell41.Border = Rectangle.NO_BORDER;
            cell41.FixedHeight = 15;
            cell41.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell42 = new PdfPCell(new Phrase(new Paragraph("Nr.Pedido", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 2
            };
            cell42.Border = Rectangle.NO_BORDER;
            cell42.FixedHeight = 15;
            cell42.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell43 = new PdfPCell(new Phrase(new Paragraph("Produto", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 2
            };
            cell43.Border = Rectangle.NO_BORDER;
            cell43.FixedHeight = 15;
            cell43.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            PdfPCell cell44 = new PdfPCell(new Phrase(new Paragraph("Descrição do Serviço", footerTxt)))
            {
                Rowspan = 1,
                Colspan = 6
            };
            cell44.Border = Rectangle.NO_BORDER;
            cell44.FixedHeight = 15;
            cell44.VerticalAlignment = PdfPCell.ALIGN_CENTER;

            // Adds the second heading row under the first.
            pdfTani.AddCell(cell40);
            pdfTani.AddCell(cell41);
            pdfTani.AddCell(cell42);
            pdfTani.AddCell(cell43);
            pdfTani.AddCell(cell44);

            // pdfTani is written starting 95 units below the top, and its two rows have a fixed
            // height of 15 each. Its bottom is therefore at 95 + 30 = 125 below the top, which is
            // where this rule sits.
            cb.MoveTo(10, document.PageSize.Height - 125);
            cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 125);
            cb.Stroke();


            // --------------------------------- RODAPÉ
            string textoPagina = "Página " + writer.PageNumber.ToString();
            // The page number starts 50 units left of the right edge and 30 units above the bottom
            // edge, in the font set up in OnOpenDocument.
            cb.BeginText();
            cb.SetFontAndSize(bf, 8);
            cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
            cb.ShowText(textoPagina);
            cb.EndText();
            // Measures the text at size 8 so the template starts exactly where the text ends. For
            // example, a 30-unit-wide text puts the template at right - 50 + 30.
            float len = bf.GetWidthPoint(textoPagina, 8);
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

            // Page width minus 20 together with x = 10 leaves a 10-unit margin on each side. This
            // matches the rules drawn from 10 to width - 10.
            pdfTab.TotalWidth = document.PageSize.Width - 20;
            pdfTab.WidthPercentage = 100;
            // Writes every row (0 to -1) with the top edge 10 units below the page top.
            pdfTab.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);

            pdfTani.TotalWidth = document.PageSize.Width - 20;
            pdfTani.WidthPercentage = 100;
            // Starts 95 units below the top. The rule drawn at 125 below the top sits under the
            // two 15-unit rows of this table.
            pdfTani.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 95, writer.DirectContent);
        }
    }
}
