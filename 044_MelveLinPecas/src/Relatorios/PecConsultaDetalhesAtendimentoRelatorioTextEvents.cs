/*
 * Builds the page decorations of a PDF service report with iTextSharp page events. The constructor
 * copies company, user and service data into fields and formats the order label once.
 * OnOpenDocument then creates the font, the direct content and a template that OnEndPage depends
 * on, so it must run first. On each finished page, OnEndPage stacks two tables at the top of the
 * page (identity and page data, then the service details), strokes a rule near the bottom and
 * prints the user name at the bottom right.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using System;
using System.Globalization;
using System.Linq;

namespace MelveLin.Pecas.Relatorios
{
    /// <summary>
    /// Page event handler whose fields are set once and then reused unchanged on every page, so
    /// every page shows the same header data except the page number.
    /// </summary>
    public class PecConsultaDetalhesAtendimentoRelatorioTextEvents : PdfPageEventHelper
    {
        /// <summary>
        /// The writer's direct content, the font and the template stay unset until OnOpenDocument
        /// assigns them; OnEndPage uses all three.
        /// </summary>
        PdfContentByte cb;
        PdfTemplate footerTemplate;
        BaseFont bf = null;
        string NomeEmpresa;
        string RazaoSocial;
        string NomeUsuario;
        DateTime DataEmissaoRelatorio;
        long Contato;
        /// <summary>
        /// Holds finished label text rather than a raw id, so OnEndPage prints it as is.
        /// </summary>
        string OrderIdAutoBusca;
        string NomeCliente;
        DateTime DataAberturaAtendimento;
        string UsuarioAberturaAtendimento;
        string DescricaoTransacao;
        double Rentabilidade;
        double RentabilidadePercentual;
        /// <summary>
        /// Number format used for both profitability values, so their decimal and group separators
        /// come from the caller.
        /// </summary>
        NumberFormatInfo FormatoNumero;
        /// <summary>
        /// Printed together as "Empresa.Revenda"; for example, 1 and 3 give "1.3".
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public PecConsultaDetalhesAtendimentoRelatorioTextEvents(int empresa, int revenda, string nomeEmpresa, string razaoSocial, string nomeUsuario, PecConsultaAtendimentoBalcaoModel dadosAtendimento, NumberFormatInfo nfi,
                DateTime? dataProcessamento)
        {
            Empresa = empresa;
            Revenda = revenda;
            NomeEmpresa = nomeEmpresa;
            RazaoSocial = razaoSocial;
            NomeUsuario = nomeUsuario;
            // A null processing date falls back to the time of construction, and the footer prints
            // only its date part.
            DataEmissaoRelatorio = dataProcessamento ?? DateTime.Now;
            Contato = dadosAtendimento.Contato;
            NomeCliente = dadosAtendimento.NomeCliente;
            DataAberturaAtendimento = dadosAtendimento.DataContato;
            // The opening user's name is looked up once here instead of on every page.
            UsuarioAberturaAtendimento = UsuariosModulo.BuscaNomeDoUsuario(dadosAtendimento.Usuario);
            DescricaoTransacao = dadosAtendimento.DescricaoTipoTransacao;
            Rentabilidade = dadosAtendimento.Rentabilidade;
            RentabilidadePercentual = dadosAtendimento.RentabilidadePercentual;
            // The order label is picked in order. A non-null OrderIdAutoBusca of 123 gives "(ORDER
            // ID: 123)". Otherwise a blank NumeroPedidoRim gives a single space, and a value such
            // as "A7" gives "(PEDIDO RIM: A7)".
            OrderIdAutoBusca = dadosAtendimento.OrderIdAutoBusca != null ?
                $"(ORDER ID: {dadosAtendimento.OrderIdAutoBusca.Value})" : String.IsNullOrWhiteSpace(dadosAtendimento.NumeroPedidoRim) ?
                    " " : $"(PEDIDO RIM: {dadosAtendimento.NumeroPedidoRim})";
            FormatoNumero = nfi;
        }

        /// <summary>
        /// Any exception is written to the console and swallowed, so document generation goes on,
        /// but the fields assigned after the failing call keep their previous values.
        /// </summary>
        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                base.OnOpenDocument(writer, document);
                // Uses Helvetica with the Windows-1252 encoding and no embedding; that code page
                // holds the accented letters used in the labels.
                bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                cb = writer.DirectContent;
                footerTemplate = cb.CreateTemplate(100, 100);
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
        }

        /// <summary>
        /// Builds one full-row cell that holds a horizontal line. Colspan must equal the table's
        /// column count so the line fills exactly one row. Line width 0 gives the thinnest stroke,
        /// drawn across 100% of the cell and offset 6 points.
        /// </summary>
        private PdfPCell DesenhaLinha(int colunas)
        {
            PdfPCell linha = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0F, 100F, BaseColor.BLACK, Element.ALIGN_CENTER, 6F))));
            // Border value 1 is the top-edge flag, so the cell also draws its top border; the
            // fixed 1-point height keeps the row almost flat.
            linha.Border = 1;
            linha.Colspan = colunas;
            linha.FixedHeight = 1F;
            return linha;
        }

        /// <summary>
        /// Called after each page is filled. It rebuilds both tables with the current page number
        /// and writes them directly onto the page.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);
            // The three relative widths add up to 756 and are scaled to the usable width between
            // the margins; with a 500-point width, the first column gets about 407 points.
            PdfPTable footerTbl = new PdfPTable(3);
            footerTbl.HorizontalAlignment = Element.ALIGN_LEFT;
            footerTbl.TotalWidth = document.Right - document.Left;
            footerTbl.LockedWidth = true;
            footerTbl.SetWidths(new float[] { 616, 48, 92 });
            // Despite its name, this font has no bold style set, so the value cells drawn with it
            // are regular weight at 12 points.
            Font boldFont = new Font(bf)
            {
                Size = 12,
                Color = BaseColor.BLACK
            };

            Font fontNormal = new Font(bf)
            {
                Size = 10,
                Color = BaseColor.BLACK
            };
            // Two consecutive line rows give a double rule above the company block.
            footerTbl.AddCell(DesenhaLinha(3));
            footerTbl.AddCell(DesenhaLinha(3));
            // Cells fill left to right, three per row, so these six calls give two rows: company
            // name, "Página:", page number, then the registered company name, "Data:", issue date.
            footerTbl.AddCell(new PdfPCell(new Paragraph(NomeEmpresa, boldFont))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16F,
            });
            footerTbl.AddCell(new PdfPCell(new Paragraph("Página: ", fontNormal))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16F,
            });
            // The writer's current page number, so this value changes from page to page.
            footerTbl.AddCell(new PdfPCell(new Paragraph(writer.PageNumber.ToString(), fontNormal))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });
            footerTbl.AddCell(new PdfPCell(new Paragraph(RazaoSocial, boldFont))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17F,
            });
            footerTbl.AddCell(new PdfPCell(new Paragraph("Data: ", fontNormal))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17F,
            });
            footerTbl.AddCell(new PdfPCell(new Paragraph(DataEmissaoRelatorio.ToString("dd/MM/yyyy"), fontNormal))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 17F,
            });

            footerTbl.AddCell(DesenhaLinha(3));
            footerTbl.AddCell(DesenhaLinha(3));

            // Spans all three columns so the report title takes a row to itself.
            footerTbl.AddCell(new PdfPCell(new Paragraph("RELATÓRIO DE ATENDIMENTO", boldFont))
            {
                Border = 0,
                Colspan = 3,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 18F,
            });
            // Second table with four columns at relative widths 180:120:80:370. Each row's
            // colspans must add up to 4, or later cells shift into the wrong row.
            PdfPTable footerTbl2 = new PdfPTable(4);
            footerTbl2.HorizontalAlignment = Element.ALIGN_LEFT;
            footerTbl2.TotalWidth = document.Right - document.Left;
            footerTbl2.LockedWidth = true;

            footerTbl2.SetWidths(new float[] { 180, 120, 80, 370 });
            Font boldFont2 = new Font(bf)
            {
                Size = 12,
                Color = BaseColor.BLACK
            };
            // Only this font is made bold, so the right-aligned labels in the first column stand
            // out from their values.
            boldFont2.SetStyle("bold");
            footerTbl2.AddCell(new PdfPCell(new Paragraph("EMP/REV", boldFont2))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });

            // Value cells span the other three columns, so a label and its value fill a row.
            footerTbl2.AddCell(new PdfPCell(new Paragraph(Empresa + "." + Revenda, boldFont))
            {
                Border = 0,
                Colspan = 3,
                Rowspan = 1,
                PaddingLeft = 5F,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16F,
            });
            footerTbl2.AddCell(new PdfPCell(new Paragraph("CONTATO", boldFont2))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });

            // The contact row is split into label (1), contact number (1) and the order label (2),
            // which adds up to 4 columns.
            footerTbl2.AddCell(new PdfPCell(new Paragraph(Contato.ToString(), boldFont))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                PaddingLeft = 5F,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16F,
            });
            footerTbl2.AddCell(new PdfPCell(new Paragraph(OrderIdAutoBusca, boldFont))
            {
                Border = 0,
                Colspan = 2,
                Rowspan = 1,
                PaddingLeft = 5F,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16F,
            });
            footerTbl2.AddCell(new PdfPCell(new Paragraph("CLIENTE", boldFont2))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });

            footerTbl2.AddCell(new PdfPCell(new Paragraph(NomeCliente, boldFont))
            {
                Border = 0,
                Colspan = 3,
                Rowspan = 1,
                PaddingLeft = 5F,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16F,
            });
            footerTbl2.AddCell(new PdfPCell(new Paragraph("DATA/HORA", boldFont2))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });

            // The opening time is printed with seconds, unlike the date-only issue date in the
            // first table.
            footerTbl2.AddCell(new PdfPCell(new Paragraph(DataAberturaAtendimento.ToString("dd/MM/yyyy HH:mm:ss"), boldFont))
            {
                Border = 0,
                Colspan = 3,
                Rowspan = 1,
                PaddingLeft = 5F,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16F,
            });
            footerTbl2.AddCell(new PdfPCell(new Paragraph("USUÁRIO", boldFont2))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });

            footerTbl2.AddCell(new PdfPCell(new Paragraph(UsuarioAberturaAtendimento, boldFont))
            {
                Border = 0,
                Colspan = 3,
                Rowspan = 1,
                PaddingLeft = 5F,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16F,
            });
            footerTbl2.AddCell(new PdfPCell(new Paragraph("TRANSAÇÃO", boldFont2))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });

            footerTbl2.AddCell(new PdfPCell(new Paragraph(DescricaoTransacao, boldFont))
            {
                Border = 0,
                Colspan = 3,
                Rowspan = 1,
                PaddingLeft = 5F,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16F,
            });
            footerTbl2.AddCell(new PdfPCell(new Paragraph("RENTABILIDADE", boldFont2))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });

            // The "N" format uses the supplied separators and default decimal digits; with '.'
            // groups, ',' decimals and two digits, 1234.5 prints as "1.234,50".
            footerTbl2.AddCell(new PdfPCell(new Paragraph(Rentabilidade.ToString("N", FormatoNumero), boldFont))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });

            footerTbl2.AddCell(new PdfPCell(new Paragraph(RentabilidadePercentual.ToString("N", FormatoNumero) + " %", boldFont))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                PaddingLeft = 5F,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });

            // Blank fourth cell that completes the profitability row of label, value and
            // percentage.
            footerTbl2.AddCell(new PdfPCell(new Paragraph(" ", boldFont2))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 16F,
            });
            // A 4-point spacer row across all columns, followed by a double rule that closes the
            // block.
            footerTbl2.AddCell(new PdfPCell(new Paragraph(" ", boldFont2))
            {
                Border = 0,
                Colspan = 4,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 4F,
            });
            footerTbl2.AddCell(DesenhaLinha(4));
            footerTbl2.AddCell(DesenhaLinha(4));

            //Move the pointer and draw line to separate footer section from rest of page
            cb.MoveTo(10, 40);
            cb.LineTo(document.PageSize.Width - 10, 40);
            cb.Stroke();

            // Write the user name in the bottom right
            cb.BeginText();
            cb.SetFontAndSize(bf, 8);
            // The name's measured width right-aligns it: x = page right − (15 + width), so the
            // text ends 15 points from the edge. For a width of 60 on an 842-wide page, x is 767.
            var larguraWidthPoint = bf.GetWidthPoint(NomeUsuario, 8);
            cb.SetTextMatrix(document.PageSize.GetRight(15 + larguraWidthPoint), document.PageSize.GetBottom(27));
            cb.ShowText(NomeUsuario);
            cb.EndText();

            // The template is placed at the same origin as the user name.
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + larguraWidthPoint), document.PageSize.GetBottom(27));

            // Writes every row (0 to -1) with the top edge 30 points below the top of the page;
            // LockedWidth gives the table the fixed width this absolute placement uses.
            footerTbl.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30, writer.DirectContent);
            // Starts the second table right below the first, by taking the first table's total row
            // height from CalculateHeights off the same top position.
            footerTbl2.WriteSelectedRows(0, -1, document.Left, ((document.PageSize.Height - 30) - footerTbl.CalculateHeights()), writer.DirectContent);
            footerTbl.CalculateHeights();
            footerTbl2.CalculateHeights();
        }
    }
}
