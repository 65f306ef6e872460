using System;
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using System.IO;
using System.Linq;
using MelveLin.DTO;
using MelveLin.ExceptionManager;
using System.Diagnostics;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Faturamento.Relatorios
{
    /// <summary>
    /// Classe responsável por tratar o desenho das tabelas e linhas no Relatório
    /// </summary>
    internal class TopBottomTableBorderMaker : IPdfPTableEvent
    {
        private BaseColor _borderColor;
        private float _borderWidth;

        public TopBottomTableBorderMaker(BaseColor borderColor, float borderWidth)
        {
            _borderColor = borderColor;
            _borderWidth = borderWidth;
        }

        public void TableLayout(PdfPTable table, float[][] widths, float[] heights, int headerRows, int rowStart, PdfContentByte[] canvases)
        {
            // Borders go on the line canvas so they are drawn over cell backgrounds.
            PdfContentByte cb = canvases[PdfPTable.LINECANVAS];
            cb.SaveState();
            cb.SetLineWidth(_borderWidth);
            cb.SetColorStroke(_borderColor);

            // loop over rows.
            for (int k = 0; k < widths.Length; ++k)
            {
                // Get the row width.
                float[] width = widths[k];

                // Left is the left side of the first cell.
                float left = width[0];
                // Width is the difference between the left side of the first cell and the right side of the last cell.
                float w = width[width.Length - 1] - left;

                float top = heights[k];
                // Row positions are page coordinates taken from the top, so h is negative and the
                // rectangle extends downward.
                float h = heights[k + 1] - top;

                // Draw row border
                cb.Rectangle(left, top, w, h);
                cb.Stroke();
            }

            // Restores the line width and color saved above so later drawing is not affected.
            cb.RestoreState();
        }

        /// <summary>
        /// Cells keep only left and right borders; the table event draws each row rectangle, which
        /// closes the grid.
        /// </summary>
        public static PdfPCell RetornaColunaTabela(string texto, int alinhamentoLetra, BaseColor cor = null)
        {
            cor = cor == null ? new BaseColor(255, 255, 255) : cor;
            var cell = new PdfPCell(new Phrase(texto))
            {
                HorizontalAlignment = alinhamentoLetra,
                VerticalAlignment = Element.ALIGN_MIDDLE
            };
            cell.BackgroundColor = cor;
            cell.Border = PdfPCell.NO_BORDER;

            cell.BorderColorLeft = new BaseColor(0, 0, 0);
            cell.BorderWidthLeft = 0.5f;
            cell.BorderColorRight = new BaseColor(0, 0, 0);
            cell.BorderWidthRight = 0.5f;
            return cell;
        }
    }

    /// <summary>
    /// Classe responsável por tratar os eventos do relatório, isto é, montar Cabeçalho e Rodapé em cada página.
    /// </summary>
    public class FatCodMunicipioRelatorioTextEvents : PdfPageEventHelper
    {
        private PdfContentByte cb;
        private PdfTemplate footerTemplate;
        private BaseFont bf;
        private string NomeEmpresa;
        private string RazaoSocial;
        private string NomeUsuario;
        private DateTime DataEmissaoRelatorio;

        public FatCodMunicipioRelatorioTextEvents(string nomeEmpresa, string razaoSocial, string nomeUsuario, DateTime? dataProcessamento)
        {
            NomeEmpresa = nomeEmpresa;
            RazaoSocial = razaoSocial;
            NomeUsuario = nomeUsuario;
            DataEmissaoRelatorio = dataProcessamento.GetValueOrDefault(DateTime.Now);
        }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                base.OnOpenDocument(writer, document);
                // Font, content byte and template are created once and reused by every OnEndPage
                // call.
                bf = BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false);
                cb = writer.DirectContent;
                // Any exception here is swallowed, leaving bf, cb or footerTemplate null;
                // OnEndPage then fails on first use.
                footerTemplate = cb.CreateTemplate(100, 100);
            }
            catch (DocumentException de)
            {
            }
            catch (System.IO.IOException ioe)
            {
            }
            catch (Exception ex)
            {
            }
        }

        private PdfPCell DesenhaLinha(int colunas)
        {
            // Draws a one-point-tall cell containing a full-width black rule, used as a separator
            // line in the header table.
            PdfPCell cell = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0.0F, 100.0F, BaseColor.BLACK, 1, 6f))));
            cell.Colspan = colunas;
            cell.Border = 1;
            cell.FixedHeight = 1f;
            return cell;
        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            //Cabeçalho do relatório
            PdfPTable tab2 = new PdfPTable(3);
            tab2.HorizontalAlignment = 0;
            // Width is locked to the content area, so 616:48:92 gives proportions: about 0.81,
            // 0.06 and 0.12 of 565 points on A4 with 15-point margins.
            tab2.TotalWidth = document.Right - document.Left;
            tab2.LockedWidth = true;
            tab2.SetWidths(new float[] { 616f, 48f, 92f });

            Font fontEmpresa = new Font(bf);
            fontEmpresa.Size = 12f;
            fontEmpresa.Color = BaseColor.BLACK;

            Font fontPagEmissao = new Font(bf);
            fontPagEmissao.Size = 10f;
            fontPagEmissao.Color = BaseColor.BLACK;

            PdfPCell c1 = new PdfPCell(new Paragraph("Empresa: " + NomeEmpresa, fontEmpresa));
            c1.Border = 0;
            c1.Colspan = 1;
            c1.Rowspan = 1;
            c1.VerticalAlignment = Element.ALIGN_CENTER;
            c1.HorizontalAlignment = Element.ALIGN_LEFT;
            c1.FixedHeight = 16f;
            tab2.AddCell(c1);

            PdfPCell c2 = new PdfPCell(new Paragraph("Página: ", fontPagEmissao));
            c2.Border = 0;
            c2.Colspan = 1;
            c2.Rowspan = 1;
            c2.VerticalAlignment = Element.ALIGN_CENTER;
            c2.HorizontalAlignment = Element.ALIGN_LEFT;
            c2.FixedHeight = 16f;
            tab2.AddCell(c2);

            // PageNumber is the page now ending, so each page shows its own number.
            PdfPCell c3 = new PdfPCell(new Paragraph(writer.PageNumber.ToString(), fontPagEmissao));
            c3.Border = 0;
            c3.Colspan = 1;
            c3.Rowspan = 1;
            c3.VerticalAlignment = Element.ALIGN_CENTER;
            c3.HorizontalAlignment = Element.ALIGN_RIGHT;
            c3.FixedHeight = 16f;
            tab2.AddCell(c3);

            PdfPCell c4 = new PdfPCell(new Paragraph("Revenda: " + RazaoSocial, fontEmpresa));
            c4.Border = 0;
            c4.Colspan = 1;
            c4.Rowspan = 1;
            c4.VerticalAlignment = Element.ALIGN_CENTER;
            c4.HorizontalAlignment = Element.ALIGN_LEFT;
            c4.FixedHeight = 17f;
            tab2.AddCell(c4);

            PdfPCell c5 = new PdfPCell(new Paragraph("Data: ", fontPagEmissao));
            c5.Border = 0;
            c5.Colspan = 1;
            c5.Rowspan = 1;
            c5.VerticalAlignment = Element.ALIGN_CENTER;
            c5.HorizontalAlignment = Element.ALIGN_LEFT;
            c5.FixedHeight = 17f;
            tab2.AddCell(c5);

            PdfPCell c6 = new PdfPCell(new Paragraph(DataEmissaoRelatorio.ToString("dd/MM/yyyy"), fontPagEmissao));
            c6.Border = 0;
            c6.Colspan = 1;
            c6.Rowspan = 1;
            c6.VerticalAlignment = Element.ALIGN_CENTER;
            c6.HorizontalAlignment = Element.ALIGN_RIGHT;
            c6.FixedHeight = 17f;
            tab2.AddCell(c6);

            tab2.AddCell(DesenhaLinha(3));

            PdfPCell c7 = new PdfPCell(new Paragraph("Código de Municípios", fontEmpresa));
            c7.Border = 0;
            c7.Colspan = 3;
            c7.Rowspan = 1;
            c7.VerticalAlignment = Element.ALIGN_CENTER;
            c7.HorizontalAlignment = Element.ALIGN_CENTER;
            c7.FixedHeight = 18f;
            tab2.AddCell(c7);

            tab2.AddCell(DesenhaLinha(3));


            //Cabeçalho do relatório da grid
            PdfPTable tab4 = new PdfPTable(2);
            tab4.HorizontalAlignment = 0;
            tab4.TotalWidth = document.Right - document.Left;
            tab4.LockedWidth = false;
            tab4.TableEvent = new TopBottomTableBorderMaker(BaseColor.BLACK, 0.5f); //Define as bordas da tabela
            tab4.SetWidths(new float[] { 200f, 400f });

            tab4.AddCell(TopBottomTableBorderMaker.RetornaColunaTabela("Código", Element.ALIGN_RIGHT, new BaseColor(220, 220, 220)));
            tab4.AddCell(TopBottomTableBorderMaker.RetornaColunaTabela("Município", Element.ALIGN_LEFT, new BaseColor(220, 220, 220)));

            // Footer rule 40 points above the bottom edge, with 10 points inset on each side.
            cb.MoveTo(10, 40);
            cb.LineTo(document.PageSize.Width - 10, 40);
            cb.Stroke();
            cb.BeginText();
            cb.SetFontAndSize(bf, 11);
            // The user name is right-aligned by measuring its width: it starts 15 points plus that
            // width before the right edge.
            float txtDescricaoRelatorio = bf.GetWidthPoint(NomeUsuario, 11);

            cb.SetTextMatrix(document.PageSize.GetRight(15 + txtDescricaoRelatorio), document.PageSize.GetBottom(27));
            cb.ShowText(NomeUsuario);
            cb.EndText();
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + txtDescricaoRelatorio), document.PageSize.GetBottom(27));

            // Header sits 30 points below the top edge, inside the 100-point top margin that keeps
            // body content out of it.
            tab2.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30, writer.DirectContent);

            // Placed directly below the header table, whose height CalculateHeights gives once its
            // width is locked.
            tab4.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30 - tab2.CalculateHeights(true), writer.DirectContent);
        }
    }
    public class FatCodMunicipioRelatorio
    {
        /// <summary>
        /// Returns the finished PDF bytes; every failure comes back as BeltaroException.
        /// </summary>
        public byte[] GeraRelatorioMunicipios(int empresa, int revenda, int usuario, DateTime? dataProcessamento = null)
        {
            var revendaObj = new GerRevendaModulo();
            using (MemoryStream stream = new MemoryStream())
            {
                // A4 with margins of 15 left, 15 right, 100 top and 40 bottom; the top and bottom
                // margins hold the header and footer.
                using (Document doc = new Document(PageSize.A4, 15, 15, 100, 40))
                {
                    try
                    {
                        // The company label is just the two codes, e.g. 3.7 for empresa 3 and
                        // revenda 7.
                        string nomeEmpresa = $"{empresa}.{revenda}";
                        string razaoSocial = revendaObj.RetornaRazaoSocial(empresa, revenda);
                        string nomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(usuario);

                        FatCodMunicipioRelatorioTextEvents eventHandler = new FatCodMunicipioRelatorioTextEvents(nomeEmpresa, razaoSocial, nomeUsuario, dataProcessamento);
                        // The page event must be attached before Open so OnOpenDocument runs and
                        // the header draws on the first page.
                        PdfWriter.GetInstance(doc, stream).PageEvent = eventHandler;
                        doc.Open();

                        //Cabeçalho do relatório da grid
                        PdfPTable tab4 = new PdfPTable(2);
                        tab4.HorizontalAlignment = 0;
                        tab4.TotalWidth = doc.Right - doc.Left;
                        tab4.LockedWidth = true;
                        // Same 1:2 column ratio as the page-header titles, so the body columns
                        // line up under them.
                        tab4.SetWidths(new float[] { 200f, 400f });

                        //Define as bordas da tabela
                        tab4.TableEvent = new TopBottomTableBorderMaker(BaseColor.BLACK, 0.5f);

                        // An empty result gives a table with no rows, a page with only header and
                        // footer.
                        var resultado = new FatCodMunicipioModulo().GetFatCodMunicipio();

                        //Corpo do relatório
                        foreach (var item in resultado)
                        {
                            tab4.AddCell(TopBottomTableBorderMaker.RetornaColunaTabela(item.CodMunicipio.ToString(), Element.ALIGN_RIGHT));
                            tab4.AddCell(TopBottomTableBorderMaker.RetornaColunaTabela(item.Municipio, Element.ALIGN_LEFT));
                        }

                        doc.Add(tab4);
                        // Close must come before ToArray, because it flushes the remaining PDF
                        // content into the stream.
                        doc.Close();
                        return stream.ToArray();
                    }
                    catch (Exception ex)
                    {
                        // An exact type check, so subclasses of BeltaroException get wrapped
                        // again.
                        if (ex.GetType() == typeof(BeltaroException))
                            throw (BeltaroException)ex;

                        throw new BeltaroException(ex, "Falha ao gerar relatório", ex.Message, new StackTrace(true));
                    }
                }
            }
        }
    }
}
