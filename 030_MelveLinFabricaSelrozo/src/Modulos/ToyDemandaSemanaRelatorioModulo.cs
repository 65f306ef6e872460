/*
 * Builds an A4 PDF report listing stock items whose class and subclass changed, one table row per
 * item, and returns it as a byte array. GeraRelatorioPdf looks up the dealer's names, hands them
 * to a page-event helper, and then writes the body table into an in-memory document. At the end of
 * every page, the helper draws the repeated header, column headings, rules and page number. The
 * document's 105-point top margin must therefore stay large enough to keep body rows below those
 * drawings. Body and heading tables share the same nine relative column widths, so their columns
 * line up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulo;

namespace MelveLin.Fabrica.Selrozo.Modulos {
    public class ToyDemandaSemanaRelatorioModulo {

        /// <summary>
        /// Returns the finished PDF bytes for the given rows. empresa and revenda only select the
        /// names shown in the header, while each row prints its own empresa and revenda values. An
        /// empty list still yields a document holding just the page furniture and the closing rule.
        /// </summary>
        public byte[] GeraRelatorioPdf(List<ClasseSubClasseAlteradas> listaClasseAlterada, int empresa, int revenda)
        {
            DadosRevendaModulo drModulo = new DadosRevendaModulo();
            DadosRevendaModel dr = drModulo.Get(empresa, revenda);

            // Only the two name fields are copied into the header data that the page events read.
            DadosCabecalho dadosCabecalho = new DadosCabecalho()
            {
                Concessionaria = dr.Concessionaria,
                RazaoSocial = dr.RazaoSocial
            };


            using (var ms = new MemoryStream())
            {
                // Margins are given as left, right, top and bottom, in points. The 105pt top
                // margin reserves space for what OnEndPage draws: on A4 (842pt high) the header
                // table starts at 832, the column headings at 772 and the last rule at 742. Body
                // content therefore starts at 842 - 105 = 737, just below that rule.
                using (Document pdfDoc = new Document(PageSize.A4, 15f, 15f, 105f, 40f))
                {
                    try
                    {
                        ToyDemandaSemanaRelatorioITextEvents textEvents = new ToyDemandaSemanaRelatorioITextEvents(dadosCabecalho);

                        PdfWriter writer = PdfWriter.GetInstance(pdfDoc, ms);
                        // The event helper is attached before Open so that OnOpenDocument runs and
                        // prepares the font, content and template that every page end relies on.
                        writer.PageEvent = textEvents;

                        pdfDoc.Open();

                        PdfPTable tabela = new PdfPTable(9);
                        tabela.HorizontalAlignment = 0;
                        tabela.TotalWidth = 565f;
                        tabela.LockedWidth = true;
                        // Widths are relative: they sum to 185 and are scaled to the locked 565pt,
                        // which equals A4's 595pt minus the two 15pt side margins. For example,
                        // the description column gets 50 / 185 × 565 ≈ 152.7pt and the narrow
                        // spacer gets 5 / 185 × 565 ≈ 15.3pt. OnEndPage repeats these widths so
                        // that its headings sit over the data.
                        tabela.SetWidths(new float[] { 15f, 15f, 40f, 50f, 15f, 15f, 5f, 15f, 15f });

                        Font Normal = new Font();
                        Normal.Size = 7;

                        Font PequenaMedia = new Font();
                        PequenaMedia.Size = 8;

                        Font Medio = new Font();
                        Medio.Size = 10;

                        PdfPCell celTitulos = new PdfPCell(new Paragraph()) { Border = 0, FixedHeight = 15 };

                        // Spans all nine columns at 5pt high and is added once, after the loop, to
                        // close the table with a horizontal line. A Border value of 1 is iText's
                        // top border.
                        PdfPCell celItensTitulos = new PdfPCell(new Paragraph(new iTextSharp.text.Chunk(new iTextSharp.text.pdf.draw.LineSeparator(0.0F, 100.0F, BaseColor.BLACK, Element.ALIGN_CENTER, 6)))) { Border = 1, Colspan = 9, FixedHeight = 5 };
                        PdfPCell celEmpresa, celReveda, celItem, celDescItem, celClasseAnt, celSubClasseAnt, celEspaco, celClasseNova, celSubClasseNova;
                        // Each item adds exactly nine cells, one full row. The order must match
                        // the headings drawn in OnEndPage: Empresa, Revenda, Item, Descrição, old
                        // Classe and SubClasse, a blank spacer, then new Classe and SubClasse.
                        foreach (ClasseSubClasseAlteradas itemSemana in listaClasseAlterada)
                        {

                            celEmpresa = celTitulos;
                            celReveda = celTitulos;
                            celItem = celTitulos;
                            celDescItem = celTitulos;
                            celClasseAnt = celTitulos;
                            celSubClasseAnt = celTitulos;
                            celEspaco = celTitulos;
                            celClasseNova = celTitulos;
                            celSubClasseNova = celTitulos;

                            // Appending "" turns the value into text for the Paragraph.
                            // FixedHeight keeps every row at 15pt regardless of how long its text
                            // is.
                            PdfPCell celEmpresaR = new PdfPCell(new Paragraph(itemSemana.empresa + "", Normal)) { Border = Rectangle.NO_BORDER, Colspan = 1, FixedHeight = 15 };
                            celEmpresa = celEmpresaR;

                            PdfPCell celRevedaR = new PdfPCell(new Paragraph(itemSemana.revenda + "", Normal)) { Border = Rectangle.NO_BORDER, Colspan = 1, FixedHeight = 15 };
                            celReveda = celRevedaR;

                            PdfPCell celItemR = new PdfPCell(new Paragraph(itemSemana.itemEstoquePub, Normal)) { Border = Rectangle.NO_BORDER, Colspan = 1, FixedHeight = 15 };
                            celItem = celItemR;

                            PdfPCell celDescItemR = new PdfPCell(new Paragraph(itemSemana.desItemEstoque, Normal)) { Border = Rectangle.NO_BORDER, Colspan = 1, FixedHeight = 15 };
                            celDescItem = celDescItemR;

                            PdfPCell celClasseAntR = new PdfPCell(new Paragraph(itemSemana.classeAntiga, Normal)) { Border = Rectangle.NO_BORDER, Colspan = 1, FixedHeight = 15 };
                            celClasseAnt = celClasseAntR;

                            PdfPCell celSubClasseAntR = new PdfPCell(new Paragraph(itemSemana.subClasseAntiga, Normal)) { Border = Rectangle.NO_BORDER, Colspan = 1, FixedHeight = 15 };
                            celSubClasseAnt = celSubClasseAntR;

                            // A blank cell that fills the narrow width-5 column separating the old
                            // classification from the new one.
                            PdfPCell celEspacoR = new PdfPCell(new Paragraph(" ", Normal)) { Border = Rectangle.NO_BORDER, Colspan = 1, FixedHeight = 15 };
                            celEspaco = celEspacoR;

                            PdfPCell celClasseNovaR = new PdfPCell(new Paragraph(itemSemana.classeNova, Normal)) { Border = Rectangle.NO_BORDER, Colspan = 1, FixedHeight = 15 };
                            celClasseNova = celClasseNovaR;

                            PdfPCell celSubClasseNovaR = new PdfPCell(new Paragraph(itemSemana.subClasseNova, Normal)) { Border = Rectangle.NO_BORDER, Colspan = 1, FixedHeight = 15 };
                            celSubClasseNova = celSubClasseNovaR;
                            
                            tabela.AddCell(celEmpresa);
                            tabela.AddCell(celReveda);
                            tabela.AddCell(celItem);
                            tabela.AddCell(celDescItem);
                            tabela.AddCell(celClasseAnt);
                            tabela.AddCell(celSubClasseAnt);
                            tabela.AddCell(celEspaco);
                            tabela.AddCell(celClasseNova);
                            tabela.AddCell(celSubClasseNova);
                        }

                        tabela.AddCell(celItensTitulos);
                        pdfDoc.Add(tabela);
                        // Closing the document finishes the PDF and writes it into the stream
                        // before its bytes are read. ToArray still returns the contents of a
                        // MemoryStream even after the stream has been closed.
                        pdfDoc.Close();
                        return ms.ToArray();
                    }
                    catch (Exception ex)
                    {
                        // Any failure is rethrown as a new Exception with the same message.
                        throw new Exception(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// A page-event helper that paints the fixed page furniture straight onto each page's
        /// direct content, outside the document flow, using the header names passed to its
        /// constructor.
        /// </summary>
        private class ToyDemandaSemanaRelatorioITextEvents : PdfPageEventHelper
        {
            /// <summary>
            /// These are set in OnOpenDocument and reused on every page: the direct content to draw
            /// on, a 50×50 template placed after the page number, and the Helvetica font used for
            /// that number.
            /// </summary>
            PdfContentByte cb;
            PdfTemplate footerTemplate;
            BaseFont bf = null;

            public DadosCabecalho dadosCabecalho;

            public ToyDemandaSemanaRelatorioITextEvents(DadosCabecalho dadosCabecalho)
            {
                this.dadosCabecalho = dadosCabecalho;
            }

            /// <summary>
            /// Runs once when the document opens, before any page ends, so the font, content and
            /// template exist by the first OnEndPage call.
            /// </summary>
            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
                try
                {
                    bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                    cb = writer.DirectContent;
                    footerTemplate = cb.CreateTemplate(50, 50);
                }
                catch (DocumentException)
                {

                }
                catch (System.IO.IOException)
                {

                }
            }

            /// <summary>
            /// Rebuilds and draws the header block, column headings, two horizontal rules and the
            /// page number each time a page is finished, so every page carries them.
            /// </summary>
            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);

                #region Cabeçalho
                // Ten equal columns. Row one puts the Concessionaria name over four columns, then
                // four empty cells, then the timestamp over two. Row two puts RazaoSocial over
                // four columns followed by six empty cells. The centred title and a blank 15pt
                // spacer row then each span all ten.
                PdfPTable tabelaCabecalho = new PdfPTable(10);
                tabelaCabecalho.HorizontalAlignment = 0;
                tabelaCabecalho.TotalWidth = 565f;
                tabelaCabecalho.LockedWidth = true;

                PdfPTable tabela = new PdfPTable(9);
                tabela.HorizontalAlignment = 0;
                tabela.TotalWidth = 565f;
                tabela.LockedWidth = true;
                tabela.SetWidths(new float[] { 15f, 15f, 40f, 50f, 15f, 15f, 5f, 15f, 15f });

                Font Normal = new Font();
                Normal.Size = 7;

                Font Medio = new Font();
                Medio.Size = 10;

                Font MM = new Font();
                MM.Size = 14;

                PdfPCell celTitulos = new PdfPCell(new Paragraph()) { Border = 0, FixedHeight = 15 };
                PdfPCell celCabecalhos = new PdfPCell(new Paragraph()) { Border = Rectangle.NO_BORDER, Colspan = 10, FixedHeight = 15 };
                PdfPCell empresa2 = new PdfPCell(new Paragraph(dadosCabecalho.Concessionaria ?? string.Empty, Medio)) { Rowspan = 1, Colspan = 4, Border = 0 };
                // DateTime.Now is read again at each page end, so each page shows the time at
                // which it was finished.
                PdfPCell dtaRelatorio = new PdfPCell(new Paragraph(DateTime.Now.ToString(), Medio)) { Rowspan = 1, Colspan = 2, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
                PdfPCell revenda2 = new PdfPCell(new Paragraph(dadosCabecalho.RazaoSocial ?? string.Empty, Medio)) { Rowspan = 1, Colspan = 4, Border = 0 };
                PdfPCell titulo = new PdfPCell(new Paragraph("Classificação do Estoque - Curva AJ", MM)) { Rowspan = 1, Colspan = 10, Border = Rectangle.NO_BORDER, HorizontalAlignment = Element.ALIGN_CENTER, VerticalAlignment = Element.ALIGN_CENTER };

                tabelaCabecalho.AddCell(empresa2);
                tabelaCabecalho.AddCell(celTitulos);
                tabelaCabecalho.AddCell(celTitulos);
                tabelaCabecalho.AddCell(celTitulos);
                tabelaCabecalho.AddCell(celTitulos);
                tabelaCabecalho.AddCell(dtaRelatorio);
                tabelaCabecalho.AddCell(revenda2);
                tabelaCabecalho.AddCell(celTitulos);
                tabelaCabecalho.AddCell(celTitulos);
                tabelaCabecalho.AddCell(celTitulos);
                tabelaCabecalho.AddCell(celTitulos);
                tabelaCabecalho.AddCell(celTitulos);
                tabelaCabecalho.AddCell(celTitulos);
                tabelaCabecalho.AddCell(titulo);
                tabelaCabecalho.AddCell(celCabecalhos);

                // Draws a rule across the page, 10pt in from each side and 72pt below the top
                // edge, between the title block and the column headings.
                cb.MoveTo(10, document.PageSize.Height - 10 - 62);
                cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 10 - 62);
                cb.Stroke();

                PdfPCell celAntiga = new PdfPCell(new Paragraph("Antiga", Normal)) { Rowspan = 1, Colspan = 2, Border = PdfPCell.BOTTOM_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER };
                PdfPCell celEspaco = new PdfPCell(new Paragraph(" ", Normal)) { Rowspan = 1, Colspan = 1, Border = Rectangle.NO_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER };
                PdfPCell celNova = new PdfPCell(new Paragraph("Nova", Normal)) { Rowspan = 1, Colspan = 2, Border = Rectangle.BOTTOM_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER };

                // First heading row: four empty cells, then "Antiga" over the two old-class
                // columns, the spacer, and "Nova" over the two new-class columns, nine columns in
                // total.
                tabela.AddCell(celTitulos);
                tabela.AddCell(celTitulos);
                tabela.AddCell(celTitulos);
                tabela.AddCell(celTitulos);
                tabela.AddCell(celAntiga);
                tabela.AddCell(celEspaco);
                tabela.AddCell(celNova);


                PdfPCell celEmpresa = new PdfPCell(new Paragraph("Empresa", Normal)) { Rowspan = 1, Colspan = 1, Border = Rectangle.NO_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER };
                PdfPCell celReveda = new PdfPCell(new Paragraph("Revenda", Normal)) { Rowspan = 1, Colspan = 1, Border = Rectangle.NO_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER };
                PdfPCell celItem = new PdfPCell(new Paragraph("Item", Normal)) { Rowspan = 1, Colspan = 1, Border = Rectangle.NO_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER };
                PdfPCell celDescItem = new PdfPCell(new Paragraph("Descrição", Normal)) { Rowspan = 1, Colspan = 1, Border = Rectangle.NO_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER };
                PdfPCell celClasse = new PdfPCell(new Paragraph("Classe", Normal)) { Rowspan = 1, Colspan = 1, Border = Rectangle.NO_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER };
                PdfPCell celSubClasse = new PdfPCell(new Paragraph("SubClasse", Normal)) { Rowspan = 1, Colspan = 1, Border = Rectangle.NO_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER };
                PdfPCell celEspacoV = new PdfPCell(new Paragraph(" ", Normal)) { Rowspan = 1, Colspan = 1, Border = Rectangle.NO_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER, HorizontalAlignment = Element.ALIGN_CENTER };
                PdfPCell celClasse2 = new PdfPCell(new Paragraph("Classe", Normal)) { Rowspan = 1, Colspan = 1, Border = Rectangle.NO_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER };
                PdfPCell celSubClasse2 = new PdfPCell(new Paragraph("SubClasse", Normal)) { Rowspan = 1, Colspan = 1, Border = Rectangle.NO_BORDER, FixedHeight = 15, VerticalAlignment = Element.ALIGN_CENTER };


                // The second heading row labels each of the nine body columns in the same order
                // GeraRelatorioPdf fills them.
                tabela.AddCell(celEmpresa);
                tabela.AddCell(celReveda);
                tabela.AddCell(celItem);
                tabela.AddCell(celDescItem);
                tabela.AddCell(celClasse);
                tabela.AddCell(celSubClasse);
                tabela.AddCell(celEspacoV);
                tabela.AddCell(celClasse2);
                tabela.AddCell(celSubClasse2);

                #endregion

                #region LinhaTotalizador

                // Draws a rule 100pt below the top, under the column headings. Body rows begin 5pt
                // lower because of the 105pt top margin.
                cb.MoveTo(10, document.PageSize.Height - 100);
                cb.LineTo(document.PageSize.Width - 10, document.PageSize.Height - 100);
                cb.Stroke();

                #endregion

                #region Rodape

                #region NumeraoPAginas
                // writer.PageNumber is the page currently ending, so the first page reads "Página
                // 1".
                string textoPagina = "Página " + writer.PageNumber.ToString();

                cb.BeginText();
                cb.SetFontAndSize(bf, 8);
                // The text starts 50pt from the right edge and 30pt above the bottom, inside the
                // 40pt bottom margin.
                cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
                cb.ShowText(textoPagina);
                cb.EndText();
                // Measuring the drawn text at the same 8pt size lets the template sit directly
                // after it. For a label measuring 40pt that starts at x = 545, the template goes
                // at x = 585.
                float len = bf.GetWidthPoint(textoPagina, 8);
                cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

                #endregion


                // The header spans the page width minus 10pt on each side, and its top is written
                // 10pt below the page's top edge. WriteSelectedRows(0, -1) writes every row.
                tabelaCabecalho.TotalWidth = document.PageSize.Width - 20;
                tabelaCabecalho.WidthPercentage = 100;
                tabelaCabecalho.WriteSelectedRows(0, -1, 10, (document.PageSize.Height - 10), writer.DirectContent);

                // Page width minus 30 gives 565pt on A4, the same width as the body table. Writing
                // at x = 15 matches the body's left margin, so heading columns sit over the data
                // columns, with the top 70pt below the page top.
                tabela.TotalWidth = document.PageSize.Width - 30;
                tabela.WidthPercentage = 100;
                tabela.WriteSelectedRows(0, -1, 15, (document.PageSize.Height) - 70, writer.DirectContent);


                #endregion
            }
        }
        /// <summary>
        /// Carries the two dealer names shown in the page header; null names print as empty text.
        /// </summary>
        public class DadosCabecalho
        {
            public string Concessionaria
            {
                get;
                set;
            }
            public string RazaoSocial
            {
                get;
                set;
            }
        }
    }
}
