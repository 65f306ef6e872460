/*
 * Draws the fixed parts of a client fiscal-movement summary PDF through iTextSharp page events.
 * When the document opens, the text-events class prepares a Helvetica font, the direct content and
 * a footer template. At the end of each page it draws, on page one only, a company and date
 * header, the client's name and delivery address, and a credit and balance table. On every page it
 * then draws a grey nine-column column-header row and the user's name at the bottom right. That
 * header row gets its outline from the border-maker table event, which strokes a rectangle around
 * each row.
 */
using System;
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Geral.Modulos;
using iTextSharp.text.pdf.draw;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.CRM.Relatorios
{
    /// <summary>
    /// Table event that strokes one rectangle per row across the full table width, using the border
    /// color and width given to the constructor.
    /// </summary>
    class FatMovimentacaoFiscalRelatorioTopBottomTableBorderMaker : IPdfPTableEvent
    {
        BaseColor _borderColor;
        float _borderWidth;

        public FatMovimentacaoFiscalRelatorioTopBottomTableBorderMaker(BaseColor borderColor, float borderWidth)
        {
            _borderColor = borderColor;
            _borderWidth = borderWidth;
        }

        public void TableLayout(PdfPTable table, float[][] widths, float[] heights, int headerRows, int rowStart, PdfContentByte[] canvases)
        {
            // Draws on the line canvas and brackets the changes with SaveState/RestoreState so the
            // line width and stroke color do not carry over into later drawing on that canvas.
            PdfContentByte content = canvases[PdfPTable.LINECANVAS];
            content.SaveState();
            content.SetLineWidth(_borderWidth);
            content.SetColorStroke(_borderColor);

            int i = 0;
            // widths holds, for each row, the x positions of its column boundaries, and heights
            // holds the y positions of the row boundaries, one more than the row count, so
            // heights[i + 1] stays in range. For a row from x 15 to 580 and y 700 to 684 the
            // rectangle is 565 wide with height -16, extending down from the top edge.
            foreach (float[] row in widths)
            {
                // outer left
                float x1 = row[0];
                // outer right
                float x2 = row[row.Length - 1];
                // outer top
                float y1 = heights[i];
                // outer bottom
                float y2 = heights[i + 1];

                content.Rectangle(x1, y1, x2 - x1, y2 - y1);
                content.Stroke();

                i++;
            }

            content.RestoreState();
        }
    }

    /// <summary>
    /// PDFHelper for cabeçalho e rodapé
    /// </summary>
    public class FatMovimentacaoFiscalRelatorioTextEvents : PdfPageEventHelper
    {
        /// <summary>
        /// cb, footerTemplate and bf are set in OnOpenDocument and used by OnEndPage, so the events
        /// must be attached before the document opens.
        /// </summary>
        PdfContentByte cb;
        PdfTemplate footerTemplate;
        BaseFont bf = null;
        string NomeEmpresa;
        string RazaoSocial;
        string NomeUsuario;
        DateTime DataEmissaoRelatorio;
        RetornoConsultaHistoricoCliente InfoCliente;
        DetalhesSituacaoSaldoCliente SituacaoSaldoCliente;


        public FatMovimentacaoFiscalRelatorioTextEvents(string nomeEmpresa,
                                    string razaoSocial,
                                    string nomeUsuario,
                                    RetornoConsultaHistoricoCliente cliente,
                                    DetalhesSituacaoSaldoCliente situacaoSaldoCliente,
                                    DateTime? dataProcessamento)
        {
            NomeEmpresa = nomeEmpresa;
            RazaoSocial = razaoSocial;
            NomeUsuario = nomeUsuario;
            // Without a processing date, the header shows the moment this object was created.
            DataEmissaoRelatorio = dataProcessamento ?? DateTime.Now;
            InfoCliente = cliente;
            SituacaoSaldoCliente = situacaoSaldoCliente;
        }

        /// <summary>
        /// If creating the font or template throws, the message is only written to the console and
        /// the fields stay unset.
        /// </summary>
        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                base.OnOpenDocument(writer, document);
                bf = BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false);
                cb = writer.DirectContent;
                footerTemplate = cb.CreateTemplate(100, 100);
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
        }

        /// <summary>
        /// Builds a borderless 16-point-high cell; HorizontalAlignment follows iText's 0 left, 1
        /// center, 2 right. With Border true, each of the four sides gets a 0.5-point black width
        /// and color. A null BaseColor gives the cell no background.
        /// </summary>
        private PdfPCell RetornaCell(string Texto, Font Font, BaseColor BaseColor = null, int HorizontalAlignment = 0, bool Border = false)
        {

            PdfPCell cell = new PdfPCell(new Paragraph(Texto, Font));
            cell.Border = 0;
            cell.Colspan = 1;
            cell.Rowspan = 1;
            cell.BackgroundColor = BaseColor;
            cell.VerticalAlignment = 1;
            cell.HorizontalAlignment = HorizontalAlignment;
            cell.FixedHeight = 16;
            if (Border)
            {
                cell.BorderColorLeft = BaseColor.BLACK;
                cell.BorderWidthLeft = 0.5f;
                cell.BorderColorRight = BaseColor.BLACK;
                cell.BorderWidthRight = 0.5f;
                cell.BorderColorBottom = BaseColor.BLACK;
                cell.BorderWidthBottom = 0.5f;
                cell.BorderColorTop = BaseColor.BLACK;
                cell.BorderWidthTop = 0.5f;
            }
            return cell;
        }

        /// <summary>
        /// Returns a 1-point-high cell spanning colunas columns that holds a full-width black line
        /// separator and has its top border flag (1) set.
        /// </summary>
        private PdfPCell DesenhaLinha(int colunas)
        {
            PdfPCell cell = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0.0F, 100.0F, BaseColor.BLACK, 1, 6)))) { Border = 1, Colspan = colunas, FixedHeight = 1 };
            return cell;
        }

        /// <summary>
        /// Runs at the end of every page and rebuilds the tables each time. On later pages the
        /// header, client and balance tables stay empty, so their heights add nothing and the
        /// column-header row is written right below the top offset.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);
            #region Cabecalho

            var CabecalhoTable = new PdfPTable(3)
            {
                HorizontalAlignment = 0,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };
            var ClienteTable = new PdfPTable(4)
            {
                HorizontalAlignment = 0,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };
            var SituacaoSaldoClienteTable = new PdfPTable(6)
            {
                HorizontalAlignment = 0,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };
            Font fStyle = new Font(bf, 10, 0, BaseColor.BLACK);

            #endregion

            #region Primeira Pagina
            if (writer.PageNumber == 1)
            {
                #region Monta o Header
                // Relative widths summing to 766; on a 565-point-wide page the company name column
                // gets 616 / 766 × 565 ≈ 454 points, leaving the rest for the label and the date.
                CabecalhoTable.SetWidths(new float[] { 616, 58, 92 });
                Font fStyleCabecalho = new Font(bf, 12, 0, BaseColor.BLACK);
                CabecalhoTable.AddCell(new PdfPCell(new Paragraph(NomeEmpresa, fStyleCabecalho))
                { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = 1, HorizontalAlignment = 0, FixedHeight = 16 });
                CabecalhoTable.AddCell(new PdfPCell(new Paragraph("Data: ", fStyle))
                { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = 1, HorizontalAlignment = 0, FixedHeight = 17 });
                CabecalhoTable.AddCell(new PdfPCell(new Paragraph(DataEmissaoRelatorio.ToString("dd/MM/yyyy"), fStyle))
                { Border = 0, Colspan = 1, Rowspan = 1, VerticalAlignment = 1, HorizontalAlignment = 2, FixedHeight = 17 });
                // Colspan 3 makes the razão social and the report title each fill a whole row of
                // the three-column table.
                CabecalhoTable.AddCell(new PdfPCell(new Paragraph(RazaoSocial, fStyleCabecalho))
                { Border = 0, Colspan = 3, Rowspan = 1, VerticalAlignment = 1, HorizontalAlignment = 0, FixedHeight = 17 });
                CabecalhoTable.AddCell(new PdfPCell(new Paragraph("Resumo de Movimentação Fiscal de Cliente", fStyleCabecalho))
                { Border = 0, Colspan = 3, Rowspan = 1, VerticalAlignment = 1, HorizontalAlignment = 0, FixedHeight = 18 });
                
                CabecalhoTable.AddCell(DesenhaLinha(3));

                #endregion

                #region Monta dados do cliente
                Font fStyleBolder = new Font(bf, 10, 1, BaseColor.BLACK);
                // These widths sum to 565, so on a 565-point content width they map directly to
                // points.
                ClienteTable.SetWidths(new float[] { 41.25f, 231.25f, 61.25f, 231.25f });
                ClienteTable.AddCell(RetornaCell("Nome:", fStyleBolder));
                ClienteTable.AddCell(RetornaCell(InfoCliente.Nome, fStyle));
                ClienteTable.AddCell(RetornaCell("Endereço:", fStyle));
                ClienteTable.AddCell(RetornaCell(InfoCliente.LogradouroEntrega, fStyle));

                // A six-column table wraps after every six cells, so these bold labels form the
                // first row and the values below form the second row in the same order.
                SituacaoSaldoClienteTable.AddCell(RetornaCell("Sit. Crédito", fStyleBolder));
                SituacaoSaldoClienteTable.AddCell(RetornaCell("Lim. Crédito", fStyleBolder));
                SituacaoSaldoClienteTable.AddCell(RetornaCell("Saldo", fStyleBolder));
                SituacaoSaldoClienteTable.AddCell(RetornaCell("Vlr. 1º Fatura", fStyleBolder));
                SituacaoSaldoClienteTable.AddCell(RetornaCell("Vlr. Ult. Fatura", fStyleBolder));
                SituacaoSaldoClienteTable.AddCell(RetornaCell("Data Cadastro", fStyleBolder));

                SituacaoSaldoClienteTable.AddCell(RetornaCell(InfoCliente.BloqueioCredito.ToString(), fStyle));
                SituacaoSaldoClienteTable.AddCell(RetornaCell(SituacaoSaldoCliente.LimiteCredito.ToString(), fStyle));
                SituacaoSaldoClienteTable.AddCell(RetornaCell(SituacaoSaldoCliente.SaldoCliente.ToString(), fStyle));
                SituacaoSaldoClienteTable.AddCell(RetornaCell(SituacaoSaldoCliente.ValPrimeiraFatura.ToString(), fStyle));
                SituacaoSaldoClienteTable.AddCell(RetornaCell(SituacaoSaldoCliente.ValUltimaFatura.ToString(), fStyle));
                // DtaCadastro is nullable; the ?. operator avoids formatting a missing date.
                SituacaoSaldoClienteTable.AddCell(RetornaCell(SituacaoSaldoCliente.DtaCadastro?.ToString("dd/MM/yyyy"), fStyle));

                // A blank 10-point cell spanning all six columns adds space below the balance
                // values.
                SituacaoSaldoClienteTable.AddCell(EspacoLimpo(10, 6));

                #endregion
            }
            #endregion

            #region Corpo da Página

            var CorpoTable = new PdfPTable(9)
            {
                HorizontalAlignment = 0,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            // These relative widths also sum to 565.
            CorpoTable.SetWidths(new float[] { 30, 25.625f, 65.625f, 60.625f, 30.625f, 140.625f, 70.625f, 70.625f, 70.625f });
            // The table event outlines each row, while RetornaCell also gives every header cell
            // its own 0.5-point border.
            CorpoTable.TableEvent = new FatMovimentacaoFiscalRelatorioTopBottomTableBorderMaker(BaseColor.BLACK, 0.5f);

            CorpoTable.AddCell(RetornaCell("Tran", fStyle, BaseColor.LIGHT_GRAY, 1, true));
            CorpoTable.AddCell(RetornaCell("Tipo", fStyle, BaseColor.LIGHT_GRAY, 1, true));
            CorpoTable.AddCell(RetornaCell("Data", fStyle, BaseColor.LIGHT_GRAY, 1, true));
            CorpoTable.AddCell(RetornaCell("Nota", fStyle, BaseColor.LIGHT_GRAY, 1, true));
            CorpoTable.AddCell(RetornaCell("Série", fStyle, BaseColor.LIGHT_GRAY, 1, true));
            CorpoTable.AddCell(RetornaCell("Departamento", fStyle, BaseColor.LIGHT_GRAY, 1, true));
            CorpoTable.AddCell(RetornaCell("Total", fStyle, BaseColor.LIGHT_GRAY, 1, true));
            CorpoTable.AddCell(RetornaCell("Custo", fStyle, BaseColor.LIGHT_GRAY, 1, true));
            CorpoTable.AddCell(RetornaCell("Lucro Bruto", fStyle, BaseColor.LIGHT_GRAY, 1, true));

            #endregion

            #region Rodapé

            cb.BeginText();
            cb.SetFontAndSize(bf, 11);
            float usernameWidth = bf.GetWidthPoint(NomeUsuario, 11);
            // The name is right-aligned by measuring it: x is the page's right edge minus 15 minus
            // its width, and y is 27 points above the bottom. On A4 (595 wide), a 60-point-wide
            // name starts at 595 - 75 = 520.
            cb.SetTextMatrix(document.PageSize.GetRight(15 + usernameWidth),
                             document.PageSize.GetBottom(27));
            cb.ShowText(NomeUsuario);
            cb.EndText();
            // The footer template is placed at the same point as the user name.
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + usernameWidth), document.PageSize.GetBottom(27));
            #endregion



            // The tables are drawn at absolute positions starting 30 points below the page top,
            // each shifted down by the summed heights of the tables above it; WriteSelectedRows(0,
            // -1) writes all rows.
            CabecalhoTable.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30, writer.DirectContent);
            ClienteTable.WriteSelectedRows(0, -1, document.Left, (document.PageSize.Height - 30) - CabecalhoTable.CalculateHeights(true), writer.DirectContent);
            SituacaoSaldoClienteTable.WriteSelectedRows(0, -1, document.Left, (document.PageSize.Height - 30) - (CabecalhoTable.CalculateHeights(true) + ClienteTable.CalculateHeights(true)), writer.DirectContent);
            CorpoTable.WriteSelectedRows(0, -1, document.Left, (document.PageSize.Height - 30) - (CabecalhoTable.CalculateHeights(true) + ClienteTable.CalculateHeights(true) + SituacaoSaldoClienteTable.CalculateHeights(true)), writer.DirectContent);

            CabecalhoTable.CalculateHeights(true);
            ClienteTable.CalculateHeights(true);
            SituacaoSaldoClienteTable.CalculateHeights(true);
            CorpoTable.CalculateHeights(true);

        }

        /// <summary>
        /// Borderless blank cell of fixed height tamanho spanning colspan columns, used as vertical
        /// spacing inside a table.
        /// </summary>
        private PdfPCell EspacoLimpo(float tamanho, int colspan = 1)
        {
            PdfPCell cell = new PdfPCell(new Paragraph(""));
            cell.Border = 0;
            cell.Colspan = colspan;
            cell.FixedHeight = tamanho;
            return cell;
        }
    }
}
