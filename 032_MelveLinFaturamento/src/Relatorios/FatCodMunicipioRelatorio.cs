/*
 * Builds a PDF that lists municipality codes and names, and returns it as bytes.
 * GeraRelatorioMunicipios loads the issuer name, the user name and the rows, registers a
 * page-event handler on the writer, then adds one two-column table that iText splits across pages.
 * As each page ends, the handler draws the company header, page number, date, title and a grey
 * column-title row at fixed positions above the top margin, plus a footer rule and the user's
 * name. TopBottomTableBorderMaker supplies both the cell factory and a table event that strokes a
 * rectangle around every laid-out row.
 */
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

        /// <summary>
        /// iText calls this after each table chunk is laid out on a page. widths[k] holds the x
        /// position of every cell edge in row k, and heights holds the y of each row boundary, one
        /// entry more than the row count, so heights[k + 1] exists even for the last row. Stroking
        /// one rectangle per row adds the top and bottom lines that the cells leave off.
        /// </summary>
        public void TableLayout(PdfPTable table, float[][] widths, float[] heights, int headerRows, int rowStart, PdfContentByte[] canvases)
        {
            // Drawing on the line canvas puts these strokes above the cell backgrounds, so the
            // grey title fill does not cover them.
            PdfContentByte cb = canvases[PdfPTable.LINECANVAS];
            // SaveState and RestoreState keep this width and colour from leaking into later
            // drawing on the same canvas.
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
                // PDF y grows upward while rows run down the page, so h is negative and the
                // rectangle extends downward from the row's top; for example, top 700 and next
                // boundary 682 give h = -18.
                float h = heights[k + 1] - top;

                // Draw row border
                cb.Rectangle(left, top, w, h);
                cb.Stroke();
            }

            cb.RestoreState();
        }

        /// <summary>
        /// Makes a body or title cell with the text vertically centred. The background is white
        /// unless a colour is given, and only the left and right sides get a 0.5 black border; the
        /// table event adds the horizontal lines, so together they form a full grid.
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
            // Clearing every side first and then setting the left and right widths turns only
            // those two sides back on, because iText enables a side when its width is set above
            // zero.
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
        /// <summary>
        /// bf, cb and footerTemplate are assigned only in OnOpenDocument, so the handler has to be
        /// attached to the writer before the document opens, or OnEndPage would use them unset.
        /// </summary>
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
            // When no processing date is passed, it falls back to the moment the handler is built,
            // so every page shows the same date.
            DataEmissaoRelatorio = dataProcessamento.GetValueOrDefault(DateTime.Now);
        }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                base.OnOpenDocument(writer, document);
                // Helvetica is a built-in PDF font; CP1252 encoding covers the accented Portuguese
                // labels, and not embedding it keeps the font out of the file.
                bf = BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false);
                cb = writer.DirectContent;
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

        /// <summary>
        /// Returns a cell that holds a black 1-point rule across the given number of columns, fixed
        /// at 1 point high, used as a separator row in the header table; border value 1 is iText's
        /// top-side flag.
        /// </summary>
        private PdfPCell DesenhaLinha(int colunas)
        {
            PdfPCell cell = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0.0F, 100.0F, BaseColor.BLACK, 1, 6f))));
            cell.Colspan = colunas;
            cell.Border = 1;
            cell.FixedHeight = 1f;
            return cell;
        }

        /// <summary>
        /// Runs as each page finishes, after its body content, and draws the header tables and
        /// footer directly onto DirectContent at absolute positions outside the document margins.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            //Cabeçalho do relatório
            PdfPTable tabelaCabecalho = new PdfPTable(3);
            tabelaCabecalho.HorizontalAlignment = 0;
            tabelaCabecalho.TotalWidth = document.Right - document.Left;
            tabelaCabecalho.LockedWidth = true;
            // These relative widths total 756 and scale to the 565-point line of an A4 page less
            // its 15-point margins: about 460, 36 and 69 points for the company, label and value
            // columns.
            tabelaCabecalho.SetWidths(new float[] { 616f, 48f, 92f });

            Font fontEmpresa = new Font(bf);
            fontEmpresa.Size = 12f;
            fontEmpresa.Color = BaseColor.BLACK;

            Font fontPagEmissao = new Font(bf);
            fontPagEmissao.Size = 10f;
            fontPagEmissao.Color = BaseColor.BLACK;

            PdfPCell celulaEmpresa = new PdfPCell(new Paragraph("Empresa: " + NomeEmpresa, fontEmpresa));
            celulaEmpresa.Border = 0;
            celulaEmpresa.Colspan = 1;
            celulaEmpresa.Rowspan = 1;
            celulaEmpresa.VerticalAlignment = Element.ALIGN_CENTER;
            celulaEmpresa.HorizontalAlignment = Element.ALIGN_LEFT;
            celulaEmpresa.FixedHeight = 16f;
            tabelaCabecalho.AddCell(celulaEmpresa);

            PdfPCell celulaRotuloPagina = new PdfPCell(new Paragraph("Página: ", fontPagEmissao));
            celulaRotuloPagina.Border = 0;
            celulaRotuloPagina.Colspan = 1;
            celulaRotuloPagina.Rowspan = 1;
            celulaRotuloPagina.VerticalAlignment = Element.ALIGN_CENTER;
            celulaRotuloPagina.HorizontalAlignment = Element.ALIGN_LEFT;
            celulaRotuloPagina.FixedHeight = 16f;
            tabelaCabecalho.AddCell(celulaRotuloPagina);

            // PageNumber is the page now ending, so each page shows its own number; no total page
            // count is printed.
            PdfPCell celulaPagina = new PdfPCell(new Paragraph(writer.PageNumber.ToString(), fontPagEmissao));
            celulaPagina.Border = 0;
            celulaPagina.Colspan = 1;
            celulaPagina.Rowspan = 1;
            celulaPagina.VerticalAlignment = Element.ALIGN_CENTER;
            celulaPagina.HorizontalAlignment = Element.ALIGN_RIGHT;
            celulaPagina.FixedHeight = 16f;
            tabelaCabecalho.AddCell(celulaPagina);

            PdfPCell celulaRevenda = new PdfPCell(new Paragraph("Revenda: " + RazaoSocial, fontEmpresa));
            celulaRevenda.Border = 0;
            celulaRevenda.Colspan = 1;
            celulaRevenda.Rowspan = 1;
            celulaRevenda.VerticalAlignment = Element.ALIGN_CENTER;
            celulaRevenda.HorizontalAlignment = Element.ALIGN_LEFT;
            celulaRevenda.FixedHeight = 17f;
            tabelaCabecalho.AddCell(celulaRevenda);

            PdfPCell celulaRotuloData = new PdfPCell(new Paragraph("Data: ", fontPagEmissao));
            celulaRotuloData.Border = 0;
            celulaRotuloData.Colspan = 1;
            celulaRotuloData.Rowspan = 1;
            celulaRotuloData.VerticalAlignment = Element.ALIGN_CENTER;
            celulaRotuloData.HorizontalAlignment = Element.ALIGN_LEFT;
            celulaRotuloData.FixedHeight = 17f;
            tabelaCabecalho.AddCell(celulaRotuloData);

            // In a custom format, '/' stands for the current culture's date separator, so the
            // printed separator follows the thread culture.
            PdfPCell celulaData = new PdfPCell(new Paragraph(DataEmissaoRelatorio.ToString("dd/MM/yyyy"), fontPagEmissao));
            celulaData.Border = 0;
            celulaData.Colspan = 1;
            celulaData.Rowspan = 1;
            celulaData.VerticalAlignment = Element.ALIGN_CENTER;
            celulaData.HorizontalAlignment = Element.ALIGN_RIGHT;
            celulaData.FixedHeight = 17f;
            tabelaCabecalho.AddCell(celulaData);

            tabelaCabecalho.AddCell(DesenhaLinha(3));

            PdfPCell celulaTitulo = new PdfPCell(new Paragraph("Código de Municípios", fontEmpresa));
            celulaTitulo.Border = 0;
            celulaTitulo.Colspan = 3;
            celulaTitulo.Rowspan = 1;
            celulaTitulo.VerticalAlignment = Element.ALIGN_CENTER;
            celulaTitulo.HorizontalAlignment = Element.ALIGN_CENTER;
            celulaTitulo.FixedHeight = 18f;
            tabelaCabecalho.AddCell(celulaTitulo);

            tabelaCabecalho.AddCell(DesenhaLinha(3));


            //Cabeçalho do relatório da grid
            PdfPTable tabelaTitulosColunas = new PdfPTable(2);
            tabelaTitulosColunas.HorizontalAlignment = 0;
            tabelaTitulosColunas.TotalWidth = document.Right - document.Left;
            tabelaTitulosColunas.LockedWidth = false;
            tabelaTitulosColunas.TableEvent = new TopBottomTableBorderMaker(BaseColor.BLACK, 0.5f); //Define as bordas da tabela
            // The 200:400 ratio gives the code one third and the name two thirds of the width, the
            // same split as the body table, so the titles sit over its columns.
            tabelaTitulosColunas.SetWidths(new float[] { 200f, 400f });

            tabelaTitulosColunas.AddCell(TopBottomTableBorderMaker.RetornaColunaTabela("Código", Element.ALIGN_RIGHT, new BaseColor(220, 220, 220)));
            tabelaTitulosColunas.AddCell(TopBottomTableBorderMaker.RetornaColunaTabela("Município", Element.ALIGN_LEFT, new BaseColor(220, 220, 220)));

            // The footer rule runs from 10 points in from each edge at y = 40, the same height as
            // the bottom margin, so body content stops above it.
            cb.MoveTo(10, 40);
            cb.LineTo(document.PageSize.Width - 10, 40);
            cb.Stroke();
            cb.BeginText();
            cb.SetFontAndSize(bf, 11);
            float txtDescricaoRelatorio = bf.GetWidthPoint(NomeUsuario, 11);

            // Right-aligns the user name at x = page width - 15 - text width; a 100-point name on
            // 595-point A4 starts at 480 and ends 15 points from the edge, 27 points above the
            // bottom.
            cb.SetTextMatrix(document.PageSize.GetRight(15 + txtDescricaoRelatorio), document.PageSize.GetBottom(27));
            cb.ShowText(NomeUsuario);
            cb.EndText();
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + txtDescricaoRelatorio), document.PageSize.GetBottom(27));

            // The header's top sits 30 points below the page top; its fixed rows of 16, 17, 1, 18
            // and 1 points make it 53 points tall.
            tabelaCabecalho.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30, writer.DirectContent);

            // The column titles start right under the header: on A4, 842 - 30 - 53 = 759, above
            // the 742 where the 100-point top margin lets the body begin.
            tabelaTitulosColunas.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30 - tabelaCabecalho.CalculateHeights(true), writer.DirectContent);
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
                // Margins of 15 left and right, 100 top and 40 bottom leave room for the header
                // and footer drawn by the page event; if the header heights change, the top margin
                // has to change with them.
                using (Document doc = new Document(PageSize.A4, 15, 15, 100, 40))
                {
                    try
                    {
                        // The company label is the two codes joined by a dot; empresa 1 and
                        // revenda 3 give "1.3".
                        string nomeEmpresa = $"{empresa}.{revenda}";
                        string razaoSocial = revendaObj.RetornaRazaoSocial(empresa, revenda);
                        string nomeUsuario = UsuariosModulo.BuscaNomeDoUsuario(usuario);

                        FatCodMunicipioRelatorioTextEvents eventHandler = new FatCodMunicipioRelatorioTextEvents(nomeEmpresa, razaoSocial, nomeUsuario, dataProcessamento);
                        // The event must be attached before Open, because opening fires
                        // OnOpenDocument, which creates the font and canvas that OnEndPage relies
                        // on.
                        PdfWriter.GetInstance(doc, stream).PageEvent = eventHandler;
                        doc.Open();

                        //Cabeçalho do relatório da grid
                        PdfPTable tabelaMunicipios = new PdfPTable(2);
                        tabelaMunicipios.HorizontalAlignment = 0;
                        tabelaMunicipios.TotalWidth = doc.Right - doc.Left;
                        // LockedWidth makes iText use TotalWidth, the full space between the
                        // margins, instead of a percentage width.
                        tabelaMunicipios.LockedWidth = true;
                        tabelaMunicipios.SetWidths(new float[] { 200f, 400f });

                        //Define as bordas da tabela
                        tabelaMunicipios.TableEvent = new TopBottomTableBorderMaker(BaseColor.BLACK, 0.5f);

                        // Rows appear in the order the module returns them; no sorting happens
                        // here.
                        var resultado = new FatCodMunicipioModulo().GetFatCodMunicipio();

                        //Corpo do relatório
                        foreach (var item in resultado)
                        {
                            tabelaMunicipios.AddCell(TopBottomTableBorderMaker.RetornaColunaTabela(item.CodMunicipio.ToString(), Element.ALIGN_RIGHT));
                            tabelaMunicipios.AddCell(TopBottomTableBorderMaker.RetornaColunaTabela(item.Municipio, Element.ALIGN_LEFT));
                        }

                        // The body is one table that iText breaks across pages as needed. It has
                        // no header rows, so the repeated column titles come only from the page
                        // event.
                        doc.Add(tabelaMunicipios);
                        // Close writes the last page and finishes the PDF in the stream, so
                        // ToArray has to come after it to get complete bytes.
                        doc.Close();
                        return stream.ToArray();
                    }
                    catch (Exception ex)
                    {
                        // An exact type check, so subclasses of BeltaroException get wrapped
                        // again.
                        if (ex.GetType() == typeof(BeltaroException))
                            throw (BeltaroException)ex;

                        // Any other exception is wrapped with a fixed Portuguese message and a
                        // stack trace captured here, with file and line data where symbols allow.
                        throw new BeltaroException(ex, "Falha ao gerar relatório", ex.Message, new StackTrace(true));
                    }
                }
            }
        }
    }
}
