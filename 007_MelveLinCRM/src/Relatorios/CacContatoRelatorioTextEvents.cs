/*
 * Draws the page headers of the per-client contacts PDF as an iTextSharp page event. The
 * constructor takes the company, user, client and balance data. OnOpenDocument then makes the
 * Helvetica font and takes the writer's direct content. OnEndPage builds up to three tables and
 * writes them at fixed positions from the page top. The company and title block is filled only on
 * page 1. The client block and the column-title row come on every page. Each table is placed below
 * the one before it by subtracting the measured heights.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.Geral;
using MelveLin.DTO.Models.Faturamento;
using System;


namespace MelveLin.CRM.Relatorios
{
    /// <summary>
    /// The callbacks run only when an instance is set as the writer's page event. OnOpenDocument
    /// must run before OnEndPage, because every font here is built from bf.
    /// </summary>
    public class CacContatoRelatorioTextEvents : PdfPageEventHelper
    {
        // This is the contentbyte object of the writer
        PdfContentByte cb;

        PdfTemplate footerTemplate;

        // this is the BaseFont we are going to use for the header
        BaseFont bf = null;

        /// <summary>
        /// Set once in the constructor and read again at every page end, so all pages show the same
        /// client data.
        /// </summary>
        private string NomeEmpresa;
        private string RazaoSocial;
        private string NomeUsuario;
        private DateTime DataEmissaoRelatorio;
        private RetornoConsultaHistoricoCliente InfoCliente;
        private DetalhesSituacaoSaldoCliente SituacaoSaldoCliente;

        public CacContatoRelatorioTextEvents(string nomeEmpresa, string razaoSocial, string nomeUsuario, RetornoConsultaHistoricoCliente cliente, DetalhesSituacaoSaldoCliente situacaoSaldoCliente, DateTime? dataProcessamento)
        {
            NomeEmpresa = nomeEmpresa;
            RazaoSocial = razaoSocial;
            NomeUsuario = nomeUsuario;
            // A null processing date becomes the time of construction, not of each page, so every
            // page prints the same date.
            DataEmissaoRelatorio = dataProcessamento ?? DateTime.Now;
            InfoCliente = cliente;
            SituacaoSaldoCliente = situacaoSaldoCliente;
        }

        /// <summary>
        /// iTextSharp calls this once, before any page ends, so bf and cb are ready when the first
        /// header is drawn.
        /// </summary>
        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                base.OnOpenDocument(writer, document);
                // Helvetica with CP1252 and no embedding. CP1252 covers the Portuguese accents in
                // the labels, such as "ç" and "ã".
                bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                cb = writer.DirectContent;
                footerTemplate = cb.CreateTemplate(100, 100);
            }
            catch (Exception de)
            {
                Console.Write(de.Message);
            }
        }

        /// <summary>
        /// Gives a borderless, left-aligned cell spanning colspan columns. The row stays 16 points
        /// high whatever the text length. A null text gives an empty cell.
        /// </summary>
        private PdfPCell RetornaCell(string texto, Font font, int colspan = 1)
        {
            PdfPCell itemCell = new PdfPCell(new Phrase(new Paragraph(texto, font)))
            {
                Border = 0,
                Colspan = colspan,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 16
            };

            return itemCell;
        }

        /// <summary>
        /// Builds a full-width horizontal rule as a 1-point-high cell spanning the given number of
        /// columns. Border 1 is the top border in iTextSharp.
        /// </summary>
        private PdfPCell DesenhaLinha(int colunas)
        {

            PdfPCell itemCell = new PdfPCell(new Phrase(new Paragraph(new Chunk(new iTextSharp.text.pdf.draw.LineSeparator(0F, 100F, BaseColor.BLACK, Element.ALIGN_CENTER, 6.0F))))) 
            {
                Border = 1,
                Colspan = colunas,
                FixedHeight = 1
            };

            return itemCell;
        }


        // write on top of document
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);
            // TotalWidth with LockedWidth sets the table to the page's width between margins. The
            // widths 616:48:92 are proportions, so the first column gets 616/756, about 81%.
            PdfPTable tabCabecalho = new PdfPTable(3)
            {
                HorizontalAlignment = 0,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true

            };

            float[] widthCabecalho = new float[] { 616f, 48f, 92f };
            tabCabecalho.SetWidths(widthCabecalho);

            Font font1 = new iTextSharp.text.Font(bf)
            {
                Size = 12.0F,
                Color = iTextSharp.text.BaseColor.BLACK
            };

            Font font2 = new iTextSharp.text.Font(bf)
            {
                Size = 10.0F,
                Color = iTextSharp.text.BaseColor.BLACK
            };

            Font font3 = new iTextSharp.text.Font(bf, 10.0F, Font.BOLD, BaseColor.BLACK);


            // On later pages tabCabecalho gets no rows, so its computed height is 0 and the client
            // block moves up to sit 30 points below the page top.
            if (writer.PageNumber == 1)
            {

                tabCabecalho.AddCell(RetornaCell(NomeEmpresa, font1));
                tabCabecalho.AddCell(RetornaCell("Página: ", font2));
                tabCabecalho.AddCell(new PdfPCell(new Phrase(new Paragraph(writer.PageNumber.ToString(), font2)))
                {
                    Border = 0,
                    Colspan = 1,
                    Rowspan = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = Element.ALIGN_RIGHT,
                    FixedHeight = 16
                });

                tabCabecalho.AddCell(new PdfPCell(new Phrase(new Paragraph(RazaoSocial, font1)))
                {
                    Border = 0,
                    Colspan = 1,
                    Rowspan = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    FixedHeight = 17
                });
                tabCabecalho.AddCell(new PdfPCell(new Phrase(new Paragraph("Data: ", font2)))
                {
                    Border = 0,
                    Colspan = 1,
                    Rowspan = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    FixedHeight = 17
                });
                tabCabecalho.AddCell(new PdfPCell(new Phrase(new Paragraph(DataEmissaoRelatorio.ToString("dd/MM/yyyy"), font2)))
                {
                    Border = 0,
                    Colspan = 1,
                    Rowspan = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = Element.ALIGN_RIGHT,
                    FixedHeight = 17
                });

                tabCabecalho.AddCell(new PdfPCell(new Phrase(new Paragraph("Relatório de Contatos por Cliente", font1)))
                {
                    Border = 0,
                    Colspan = 3,
                    Rowspan = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    FixedHeight = 18
                });

                tabCabecalho.AddCell(DesenhaLinha(3));

            }

            // Each row's colspans add up to 8. Row one has eight single cells. Row two is
            // 1+3+1+1+1+1, and row three is the same. So every row fills up, and DesenhaLinha(8)
            // forms a final row of its own.
            PdfPTable tabInfo = new PdfPTable(8)
            {
                HorizontalAlignment = 0,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true
            };

            float[] widthsInfo = new float[] { 50.625F, 100.625F, 75.625F, 25.625F, 80.625F, 50.625F, 70.625F, 70.625F };
            tabInfo.SetWidths(widthsInfo);

            tabInfo.AddCell(RetornaCell("Cliente:", font2, 1));
            // InfoCliente and SituacaoSaldoCliente are read on every page, so both must be
            // non-null by the first page end.
            tabInfo.AddCell(RetornaCell(InfoCliente.Cliente.ToString(), font3, 1));
            tabInfo.AddCell(RetornaCell("Situação Crédito:", font2, 1));
            tabInfo.AddCell(RetornaCell(InfoCliente.BloqueioCredito.ToString(), font2, 1));
            tabInfo.AddCell(RetornaCell("Limite Crédito:", font2, 1));
            tabInfo.AddCell(RetornaCell(SituacaoSaldoCliente.LimiteCredito.ToString(), font2, 1));
            tabInfo.AddCell(RetornaCell("Data Cadastro:", font2, 1));
            // A null registration date becomes an empty cell.
            tabInfo.AddCell(RetornaCell(SituacaoSaldoCliente.DtaCadastro?.ToString("dd/MM/yyyy"), font2, 1));
            tabInfo.AddCell(RetornaCell("Nome: ", font2, 1));
            tabInfo.AddCell(RetornaCell(InfoCliente.Nome, font3, 3));
            tabInfo.AddCell(RetornaCell("Primeira Fatura:", font2, 1));
            tabInfo.AddCell(RetornaCell(SituacaoSaldoCliente.ValPrimeiraFatura.ToString(), font2, 1));
            tabInfo.AddCell(RetornaCell("Última Fatura: ", font2, 1));
            tabInfo.AddCell(RetornaCell(SituacaoSaldoCliente.ValUltimaFatura.ToString(), font2, 1));
            tabInfo.AddCell(RetornaCell("Endereço: ", font2, 1));
            tabInfo.AddCell(RetornaCell(InfoCliente.LogradouroEntrega, font2, 3));
            tabInfo.AddCell(RetornaCell("Telefone: ", font2, 1));
            // A null phone number gives null text and an empty cell, the same as the registration
            // date.
            tabInfo.AddCell(RetornaCell(InfoCliente.Telefone?.ToString(), font2, 1));
            tabInfo.AddCell(RetornaCell("Saldo: ", font2, 1));
            tabInfo.AddCell(RetornaCell(SituacaoSaldoCliente.SaldoCliente.ToString(), font2, 1));



            tabInfo.AddCell(DesenhaLinha(8));

            // Holds only one row of nine column titles. The contact rows themselves are not added
            // here.
            PdfPTable tabDados = new PdfPTable(9)
            {
                HorizontalAlignment = 0,
                TotalWidth = document.Right - document.Left,
                LockedWidth = true

            };

            float[] widths = new float[] { 45f, 50f, 40f, 65f, 65f, 100f, 70f, 60, 45 };
            tabDados.SetWidths(widths);

            Font font = new iTextSharp.text.Font(bf)
            {
                Size = 8.0F,
                Color = iTextSharp.text.BaseColor.BLACK
            };

            tabDados.AddCell(new PdfPCell(new Phrase(new Paragraph("Contato", font)))
            {

                // Border 2 is the bottom border in iTextSharp, and BorderWidthBottom thickens it
                // to 2 points, so a rule runs under each title.
                Border = 2,
                BorderWidthBottom = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14
            });

            tabDados.AddCell(new PdfPCell(new Phrase(new Paragraph("Data", font)))
            {

                Border = 2,
                BorderWidthBottom = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14
            });

            tabDados.AddCell(new PdfPCell(new Phrase(new Paragraph("Situação", font)))
            {

                Border = 2,
                BorderWidthBottom = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14
            });

            tabDados.AddCell(new PdfPCell(new Phrase(new Paragraph("Tipo Enc.", font)))
            {

                Border = 2,
                BorderWidthBottom = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14
            });

            tabDados.AddCell(new PdfPCell(new Phrase(new Paragraph("Tipo Enc.", font)))
            {

                Border = 2,
                BorderWidthBottom = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14
            });

            tabDados.AddCell(new PdfPCell(new Phrase(new Paragraph("Departamento", font)))
            {

                Border = 2,
                BorderWidthBottom = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14
            });

            tabDados.AddCell(new PdfPCell(new Phrase(new Paragraph("Usuário", font)))
            {

                Border = 2,
                BorderWidthBottom = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14
            });

            tabDados.AddCell(new PdfPCell(new Phrase(new Paragraph("Fechamento", font)))
            {

                Border = 2,
                BorderWidthBottom = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14
            });

            tabDados.AddCell(new PdfPCell(new Phrase(new Paragraph("Valor", font)))
            {

                Border = 2,
                BorderWidthBottom = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = Element.ALIGN_LEFT,
                FixedHeight = 14
            });


            // Tables are written straight onto the page, 30 points below the top edge and stacked
            // by measured height. Example: on an 842-point page with a 70-point header, tabInfo
            // starts at y 742. Because direct writes do not move the body text, the document's top
            // margin must leave room for all three tables.
            tabCabecalho.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30F, writer.DirectContent);
            tabInfo.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30F - tabCabecalho.CalculateHeights(true), writer.DirectContent);
            tabDados.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30F - (tabCabecalho.CalculateHeights(true) + tabInfo.CalculateHeights(true)), writer.DirectContent);

            tabCabecalho.CalculateHeights(true);
            tabInfo.CalculateHeights(true);

        }
    }
}
