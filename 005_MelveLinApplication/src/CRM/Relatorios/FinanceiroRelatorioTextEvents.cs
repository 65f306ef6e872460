/*
 * Draws the fixed parts of each page of the client financial report. When a page ends, it writes
 * three tables into the top margin (company and date header, client identity, credit situation)
 * plus a footer rule with the user's name. The constructor only stores values. OnOpenDocument must
 * run first, because it creates the Helvetica font and takes the writer's direct content, which
 * OnEndPage draws with. RetornaCell, DesenhaLinha and EspacoLimpo make the text, rule and spacer
 * cells of those tables. The tables are written at absolute positions and take no body space, so
 * the document's top margin has to be big enough to hold them.
 */
using System;
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro;

namespace MelveLin.Application.CRM.Relatorios
{
    public class FinanceiroRelatorioTextEvents : PdfPageEventHelper
    {
        /// <summary>
        /// Direct content layer of the writer, set in OnOpenDocument and used for the footer rule,
        /// the user name and the template.
        /// </summary>
        private PdfContentByte cb;
        /// <summary>
        /// A 100 by 100 template, placed at the user name's position on every page.
        /// </summary>
        private PdfTemplate footerTemplate;
        /// <summary>
        /// Stays null until OnOpenDocument creates it; every font in the header tables is built
        /// from it.
        /// </summary>
        private BaseFont bf = null;

        private string NomeEmpresa;
        private string RazaoSocial;
        private string NomeUsuario;
        private DateTime DataEmissaoRelatorio;

        private RetornoConsultaHistoricoCliente InfoCliente;
        private DetalhesSituacaoSaldoCliente SituacaoSaldoCliente;
        private ReturnMostraMovFinanceira MovFinanceira;

        public FinanceiroRelatorioTextEvents(string nomeEmpresa, string razaoSocial, string nomeUsuario, RetornoConsultaHistoricoCliente cliente, DetalhesSituacaoSaldoCliente situacaoSaldoCliente, ReturnMostraMovFinanceira movFinanceira, DateTime? dataProcessamento)
        {
            NomeEmpresa = nomeEmpresa;
            RazaoSocial = razaoSocial;
            NomeUsuario = nomeUsuario;
            // Without a processing date, the date shown is the moment this object was constructed,
            // the same on every page.
            DataEmissaoRelatorio = dataProcessamento ?? DateTime.Now;
            InfoCliente = cliente;
            SituacaoSaldoCliente = situacaoSaldoCliente;
            MovFinanceira = movFinanceira;
        }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                base.OnOpenDocument(writer, document);
                // Helvetica in CP1252, not embedded; that encoding covers the accented Portuguese
                // letters such as ã and ç in the labels.
                bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
                cb = writer.DirectContent;
                footerTemplate = cb.CreateTemplate(100, 100);
            }
            catch (Exception exc)
            {
                Console.Write(exc.Message);
            }
        }

        /// <summary>
        /// Borderless, left-aligned text cell with a fixed 16 point height, so rows built from it
        /// have the same height whatever their content.
        /// </summary>
        private PdfPCell RetornaCell(string texto, Font font, int colspan = 1)
        {
            PdfPCell cell = new PdfPCell(new Paragraph(texto, font))
            {
                Border = 0,
                Colspan = colspan,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16
            };
            return cell;
        }

        private PdfPCell DesenhaLinha(int colunas)
        {
            // A full-width black line separator in a cell of fixed 1 point height; Border = 1 is
            // the top-edge flag, so the cell's top border is stroked as well.
            PdfPCell cell = new PdfPCell(new Paragraph(new Chunk(new LineSeparator(0F, 100F, BaseColor.BLACK, Element.ALIGN_CENTER, 6))))
            {
                Border = 1,
                Colspan = colunas,
                FixedHeight = 1,
            };
            return cell;
        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            // The tables are rebuilt at each page end; the locked content width lets
            // CalculateHeights(true) below return real heights for positioning.
            PdfPTable cabecalhoPrincipal = new PdfPTable(3)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            // Relative widths: 536 of 756 units, about 71%, go to the first column, which holds
            // the reseller name; the date label and value share the rest.
            cabecalhoPrincipal.SetWidths(new[] { 536f, 128f, 92f });
            Font fonteTitulo = new Font(bf) { Size = 12, Color = BaseColor.BLACK };
            Font fonteSubtitulo = new Font(bf) { Size = 10, Color = BaseColor.BLACK };

            cabecalhoPrincipal.AddCell(this.DesenhaLinha(3));

            cabecalhoPrincipal.AddCell(new PdfPCell(new Paragraph(NomeEmpresa, fonteTitulo))
            {
                Border = 0,
                Colspan = 3,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16
            });

            // With the next two cells, this single-column cell fills one three-column row: name,
            // label, date.
            cabecalhoPrincipal.AddCell(new PdfPCell(new Paragraph(RazaoSocial, fonteTitulo))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17
            });

            cabecalhoPrincipal.AddCell(new PdfPCell(new Paragraph("Data de Referência: ", fonteSubtitulo))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 17
            });

            cabecalhoPrincipal.AddCell(new PdfPCell(new Paragraph(DataEmissaoRelatorio.ToString("dd/MM/yyyy"), fonteSubtitulo))
            {
                Border = 0,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_RIGHT,
                FixedHeight = 17
            });

            cabecalhoPrincipal.AddCell(this.DesenhaLinha(3));

            cabecalhoPrincipal.AddCell(new PdfPCell(new Paragraph("Resumo da Posição Financeiro de Cliente", fonteTitulo))
            {
                Border = 0,
                Colspan = 3,
                Rowspan = 1,
                VerticalAlignment = Element.ALIGN_MIDDLE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 18
            });

            cabecalhoPrincipal.AddCell(this.EspacoLimpo(10, 3));

            // Client identity block: name and registration date on the first row, then the address
            // and the phone, each spanning three columns beside its label.
            PdfPTable tabelaInfoGeralCliente = new PdfPTable(4)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };
            Font fonteInfoTitulo = new Font(bf, 10, Font.BOLD, BaseColor.BLACK);

            tabelaInfoGeralCliente.SetWidths(new[] { 55.25f, 370.25f, 91.25f, 56.25f });
            tabelaInfoGeralCliente.TableEvent = new FinanceiroRelatorioTableBorderMakerCliente(BaseColor.BLACK, 0.5f);

            tabelaInfoGeralCliente.AddCell(this.RetornaCell("Cliente:", fonteSubtitulo, 1));
            tabelaInfoGeralCliente.AddCell(this.RetornaCell(InfoCliente.Nome, fonteInfoTitulo, 1));
            tabelaInfoGeralCliente.AddCell(this.RetornaCell("Data de Cadastro:", fonteSubtitulo, 1));
            // The registration date is nullable; when it is unset, the null-conditional passes
            // null as the cell text.
            tabelaInfoGeralCliente.AddCell(this.RetornaCell(SituacaoSaldoCliente.DtaCadastro?.ToString("dd/MM/yyyy"), fonteSubtitulo, 1));
            tabelaInfoGeralCliente.AddCell(this.RetornaCell("Endereço: ", fonteSubtitulo, 1));
            tabelaInfoGeralCliente.AddCell(this.RetornaCell(InfoCliente.LogradouroEntrega, fonteSubtitulo, 3));
            tabelaInfoGeralCliente.AddCell(this.RetornaCell("Telefone: ", fonteSubtitulo, 1));
            tabelaInfoGeralCliente.AddCell(this.RetornaCell(InfoCliente.Telefone?.ToString(), fonteSubtitulo, 3));
            tabelaInfoGeralCliente.AddCell(this.DesenhaLinha(4));

            // No SetWidths call here, so the four columns are equal; six label-value pairs fill
            // three rows of two pairs each.
            PdfPTable tabelaInfoGeral = new PdfPTable(4)
            {
                HorizontalAlignment = Element.ALIGN_LEFT,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            tabelaInfoGeral.AddCell(this.DesenhaLinha(4));
            tabelaInfoGeral.AddCell(this.RetornaCell("Situação de Crédito:", fonteSubtitulo, 1));
            // These values use plain ToString and are not passed through the two-decimal format
            // the body table uses.
            tabelaInfoGeral.AddCell(this.RetornaCell(SituacaoSaldoCliente.DesSituacao.ToString(), fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.RetornaCell("Valor Primeira Fatura:", fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.RetornaCell(SituacaoSaldoCliente.ValPrimeiraFatura.ToString(), fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.RetornaCell("Limite de Crédito:", fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.RetornaCell(SituacaoSaldoCliente.LimiteCredito.ToString(), fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.RetornaCell("Valor Última Fatura: ", fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.RetornaCell(SituacaoSaldoCliente.ValUltimaFatura.ToString(), fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.RetornaCell("Situação:", fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.RetornaCell(MovFinanceira.SituacaoFinanceira.ToString(), fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.RetornaCell("Saldo: ", fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.RetornaCell(SituacaoSaldoCliente.SaldoCliente.ToString(), fonteSubtitulo, 1));
            tabelaInfoGeral.AddCell(this.EspacoLimpo(10, 4));

            // Footer rule across the page, 10 points in from each edge, at y = 40, which matches
            // the body's bottom margin.
            cb.MoveTo(10, 40);
            cb.LineTo(document.PageSize.Width - 10, 40);
            cb.Stroke();

            cb.BeginText();
            cb.SetFontAndSize(bf, 11);
            // Right-aligns the user name: its width at 11 points is measured and the text starts
            // 15 + width points from the right edge. For example, on A4 (595 wide) a 60 point name
            // starts at x = 520 and ends 15 points from the edge, with its baseline at y = 27.
            float len = bf.GetWidthPoint(NomeUsuario, 11);
            cb.SetTextMatrix(document.PageSize.GetRight(15 + len), document.PageSize.GetBottom(27));
            cb.ShowText(NomeUsuario);
            cb.EndText();
            // The template is placed at the same point as the name.
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + len), document.PageSize.GetBottom(27));

            // The header's top sits 30 points below the page top (812 on an 842 point A4 page);
            // the client table starts directly under the header's computed height.
            cabecalhoPrincipal.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30, writer.DirectContent);
            tabelaInfoGeralCliente.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30 - cabecalhoPrincipal.CalculateHeights(true), writer.DirectContent);
            // The credit table's top comes from the page height minus 25, less the summed heights
            // of the header and of this table.
            tabelaInfoGeral.WriteSelectedRows(0, -1, document.Left, (document.PageSize.Height - 25) - (cabecalhoPrincipal.CalculateHeights(true) + tabelaInfoGeral.CalculateHeights(true)), writer.DirectContent);

            cabecalhoPrincipal.CalculateHeights(true);
            tabelaInfoGeralCliente.CalculateHeights(true);
            tabelaInfoGeral.CalculateHeights(true);
        }

        /// <summary>
        /// Blank borderless cell whose fixed height makes a vertical gap of tamanho points across
        /// colspan columns; the header and credit tables each end with a 10 point one.
        /// </summary>
        private PdfPCell EspacoLimpo(float tamanho, int colspan = 1)
        {
            
            PdfPCell cell = new PdfPCell(new Paragraph("")){
                Border = 0,
                Colspan = colspan,
                FixedHeight = tamanho
            };

            return cell;
        }
    }
}
