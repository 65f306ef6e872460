/*
 * Draws the page header and footer of a quote report through iText's page events. The constructor
 * stores the company names, the issuing user, the date, the contact and quote numbers, and an
 * origin label. OnOpenDocument then creates the font, the direct content and a footer template.
 * OnEndPage uses all of these at the end of every page, so OnOpenDocument must succeed first. The
 * PAF-ECF and DAV flags choose between a contact/number header row and a DAV title with disclaimer
 * lines. The reseller state value "PI" also changes the footer layout.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.draw;
using System;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Relatorios
{
    /// <summary>
    /// Page event handler: iText calls its overrides while the document is written, and it keeps
    /// per-report data in fields.
    /// </summary>
    public class PecRelatorioOrcamentoAtendimentoBalcaoTextEvents : PdfPageEventHelper
    {
        /// <summary>
        /// Direct content of the writer, assigned in OnOpenDocument and used by OnEndPage for the
        /// footer lines and text.
        /// </summary>
        private PdfContentByte cb;
        /// <summary>
        /// Small template placed on every page at the footer position computed in OnEndPage.
        /// </summary>
        private PdfTemplate footerTemplate;
        /// <summary>
        /// Font shared by every header font and the footer text; it stays null until OnOpenDocument
        /// runs.
        /// </summary>
        private BaseFont bf;
        private string NomeEmpresa;
        private string RazaoSocial;
        private string NomeUsuario;
        private string UfRevenda;
        private DateTime DataEmissaoRelatorio;
        private long Contato;
        private long NumeroOrcamento;
        private string IdentificadorOrigem;
        private bool AplicacaoUsaPafEcf;
        private bool AplicacaoUsaDAV;

        public PecRelatorioOrcamentoAtendimentoBalcaoTextEvents(string nomeEmpresa, string razaoSocial, string uf,
                                                                string nomeUsuario, bool usaPafEcf, bool usaDAV, ImpressaoOrcamentoModel dadosOrcamento, DateTime? dataProcessamento)
        {
            NomeEmpresa = nomeEmpresa;
            RazaoSocial = razaoSocial;
            // The label is prefixed here, once, so the width measured in OnEndPage includes it and
            // right-alignment stays correct.
            NomeUsuario = "Emissor do Relatório: " + nomeUsuario;
            // A null date falls back to the time of construction, not of each page, so every page
            // shows the same date.
            DataEmissaoRelatorio = (DateTime)(dataProcessamento == null ? DateTime.Now : dataProcessamento);
            // Both dadosOrcamento and its InfoContato are dereferenced here, so a null for either
            // makes the constructor throw.
            Contato = dadosOrcamento.InfoContato.Contato;
            NumeroOrcamento = dadosOrcamento.NumeroOrcamento;
            // When the tested origin applies the workshop price policy the header says OFICINA;
            // any other result gives BALCÃO.
            if (SelPecaPaiOrigemModulo.TestaOrigem(dadosOrcamento.InfoContato).ConsideraPoliticaDePrecoOficina()){
                IdentificadorOrigem = "ORÇAMENTO - OFICINA";
            }
            else{
                IdentificadorOrigem = "ORÇAMENTO - BALCÃO";
            }

            AplicacaoUsaPafEcf = usaPafEcf;
            UfRevenda = uf;
            AplicacaoUsaDAV = usaDAV;
        }

        // we override the onOpenDocument method
        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            try
            {
                base.OnOpenDocument(writer, document);
                // Non-embedded Helvetica with the CP1252 encoding, which covers the accented
                // Portuguese characters used in the labels.
                bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                cb = writer.DirectContent;

                // Template is 100 by 100 points; it is positioned later with AddTemplate.
                footerTemplate = cb.CreateTemplate(100, 100);

            }
            catch (Exception de)
            {
                // Only the message is printed, and the exception is not rethrown. Fields assigned
                // before the failure keep their values, and the rest stay null.
                Console.Write(de.Message);
            }
        }

        PdfPCell DesenhaLinha(int colunas)
        {
            PdfPCell linha = new PdfPCell(
                        new Paragraph(new Chunk(new LineSeparator(0f, 100f, BaseColor.BLACK, 1, 6f))));
            linha.Border = 1;
            linha.Colspan = colunas;
            linha.FixedHeight = 1f;
            return linha;
        }

        /// <summary>
        /// Runs once per finished page. It rebuilds the header tables each time because the page
        /// number cell changes, draws the footer, then writes the tables at absolute positions.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            base.OnEndPage(writer, document);

            //Cabeçalho------------------------------------------------------
            PdfPTable primeiraColuna = new PdfPTable(5);
            primeiraColuna.HorizontalAlignment = 0;
            // Width equals the content area between the margins; LockedWidth makes
            // WriteSelectedRows honour it as an absolute width.
            primeiraColuna.TotalWidth = document.Right - document.Left;
            primeiraColuna.LockedWidth = true;
            // Relative widths that sum to 756, so the first column takes about 460/756, or 61%, of
            // the width. Every row must fill five columns: 3+1+1 in the first two rows, and 1+4 in
            // the third.
            primeiraColuna.SetWidths(new float[] { 460f, 92f, 64f, 48f, 92f});

            Font headerStrongFont = new Font(bf);
            headerStrongFont.Size = 12;
            headerStrongFont.Color = BaseColor.BLACK;
            Font headerRegularFont = new Font(bf);
            headerRegularFont.Size = 10;
            headerRegularFont.Color = BaseColor.BLACK;
            // Despite its name, this font is made bold at the SetStyle call below before any cell
            // uses it.
            Font headerItalicFont = new Font(bf);
            headerItalicFont.Size = 10;
            headerItalicFont.Color = BaseColor.BLACK;


            //Linha 1: Nome Empresa / Página: ?
            primeiraColuna.AddCell(new PdfPCell(new Paragraph(NomeEmpresa, headerStrongFont))
            {
                Border = 1,
                BorderWidth = 2,
                Colspan = 3,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = 0,// Element.ALIGN_LEFT,
                FixedHeight = 18,
            });
            primeiraColuna.AddCell(new PdfPCell(new Paragraph("Página: ", headerRegularFont))
            {
                Border = 1,
                BorderWidth = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 4,//Element.ALIGN_TOP,
                HorizontalAlignment = 0,// Element.ALIGN_LEFT,
                FixedHeight = 18,
            });

            // PageNumber is the page being finished, so each page shows its own number.
            primeiraColuna.AddCell(new PdfPCell(new Paragraph($"{writer.PageNumber}", headerRegularFont))
            {
                Border = 1,
                BorderWidth = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = 2,
                FixedHeight = 18,
            });


            //Linha 2: Razão Social / Data: 21/03/2019
            primeiraColuna.AddCell(new PdfPCell(new Paragraph(RazaoSocial, headerStrongFont))
            {
                Border = 2,
                BorderWidth = 2,
                Colspan = 3,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = 0,// Element.ALIGN_LEFT,
                FixedHeight = 17,
            });

            primeiraColuna.AddCell(new PdfPCell(new Paragraph("Data: ", headerRegularFont))
            {
                Border = 2,
                BorderWidth = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = 0,// Element.ALIGN_LEFT,
                FixedHeight = 17,
            });

            // Fixed day/month/year format, independent of culture.
            primeiraColuna.AddCell(new PdfPCell(new Paragraph($"{DataEmissaoRelatorio.ToString("dd/MM/yyyy")}", headerRegularFont))
            {
                Border = 2,
                BorderWidth = 2,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = 2,
                FixedHeight = 17,
            });

            // First column of row three; one of the branches below fills the other four columns.
            primeiraColuna.AddCell(new PdfPCell(new Paragraph($"{IdentificadorOrigem}", headerStrongFont))
            {
                Border = 2,
                BorderWidth = 1,
                Colspan = 1,
                Rowspan = 1,
                VerticalAlignment = 1,
                HorizontalAlignment = 0,// Element.ALIGN_LEFT,
                FixedHeight = 16,
            });

            headerItalicFont.SetStyle(Font.BOLD);
            
            // The contact and quote numbers appear only when neither PAF-ECF nor DAV is enabled.
            if (!AplicacaoUsaPafEcf && !AplicacaoUsaDAV)
            {
                primeiraColuna.AddCell(new PdfPCell(new Paragraph($"Contato Nro.:", headerItalicFont))
                {
                    Border = 2,
                    BorderWidth = 1,
                    Colspan = 1,
                    Rowspan = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = 2,
                    FixedHeight = 16,
                });

                primeiraColuna.AddCell(new PdfPCell(new Paragraph($"{Contato}", headerItalicFont))
                {
                    Border = 2,
                    BorderWidth = 1,
                    Colspan = 1,
                    Rowspan = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = 2,
                    FixedHeight = 16,
                });


                primeiraColuna.AddCell(new PdfPCell(new Paragraph($"Nro.:", headerItalicFont))
                {
                    Border = 2,
                    BorderWidth = 1,
                    Colspan = 1,
                    Rowspan = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = 0,// Element.ALIGN_LEFT,
                    FixedHeight = 16,
                });

                primeiraColuna.AddCell(new PdfPCell(new Paragraph($"{NumeroOrcamento}", headerItalicFont))
                {
                    Border = 2,
                    BorderWidth = 1,
                    Colspan = 1,
                    Rowspan = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = 2,
                    FixedHeight = 16,
                });
            }
            else
            {
                // Colspan 4 completes the row in place of the four separate number cells.
                primeiraColuna.AddCell(new PdfPCell(new Paragraph($"DOCUMENTO AUXILIAR DE VENDA - ORÇAMENTO ", headerItalicFont))
                {
                    Border = 2,
                    BorderWidth = 1,
                    Colspan = 4,
                    Rowspan = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = 0,// Element.ALIGN_LEFT,
                    FixedHeight = 16,
                });
            }

            //Segunda coluna
            PdfPTable segundaColuna = new PdfPTable(1);
            segundaColuna.HorizontalAlignment = 0;
            segundaColuna.TotalWidth = document.Right - document.Left;
            segundaColuna.LockedWidth = true;
            segundaColuna.SetWidths(new float[] { 600f });

            //Linha 3 
            Font headerStrongFont2 = new Font(bf);
            headerStrongFont2.Size = 12;
            headerStrongFont2.Color = BaseColor.BLACK;
            headerStrongFont2.SetStyle(1);
            // The second table gets rows only under PAF-ECF or DAV; otherwise it stays empty and
            // is not written.
            if (AplicacaoUsaPafEcf || AplicacaoUsaDAV)
            {
                // One sentence split over two cells: this one has no border, and the next has a
                // bottom border under the sentence.
                segundaColuna.AddCell(new PdfPCell(new Paragraph("NÃO É DOCUMENTO FISCAL - NÃO É VÁLIDO COMO RECIBO E COMO GARANTIA DE ",
                    headerStrongFont2))
                {
                    Border = 0,
                    VerticalAlignment = 1,
                    HorizontalAlignment = 1,
                    FixedHeight = 16,
                });

                segundaColuna.AddCell(new PdfPCell(new Paragraph("MERCADORIA - NÃO COMPROVA PAGAMENTO ", headerStrongFont2))
                {
                    Border = 2,
                    BorderWidth = 1,
                    VerticalAlignment = 1,
                    HorizontalAlignment = 1,
                    FixedHeight = 16,
                });
                //Linha 4: Titulo
                segundaColuna.AddCell(new PdfPCell(new Paragraph("Identificação do Estabelecimento Emitente",
                    headerStrongFont))
                {
                    Border = 2,
                    BorderWidth = 2,
                    VerticalAlignment = 1,
                    HorizontalAlignment = 0,// Element.ALIGN_LEFT,
                    FixedHeight = 18,
                });
            }

            // Y position of the footer template: 27 by default, and 43 or 63 in the branches
            // below.
            int spacing = 27;

            if (AplicacaoUsaPafEcf || AplicacaoUsaDAV)
            {
                // PDF coordinates start at the bottom-left, so this draws a rule 41 points above
                // the bottom edge, inset 10 points from each side.
                cb.MoveTo(10, 41);
                cb.LineTo(document.PageSize.Width - 10, 41);
                cb.Stroke();

                if (UfRevenda == "PI")
                {
                    // With 63, a rule goes at 77 (63+14) above the first disclaimer baseline, and
                    // another rule at 57 separates it from the second line at 43.
                    spacing = 63;
                    cb.MoveTo(10, spacing + 14);
                    cb.LineTo(document.PageSize.Width - 10, spacing + 14);
                    cb.Stroke();

                    cb.MoveTo(10, 57);
                    cb.LineTo(document.PageSize.Width - 10, 57);
                    cb.Stroke();

                    cb.BeginText();
                    cb.SetFontAndSize(bf, 10);
                    cb.SetTextMatrix(document.PageSize.GetLeft(15), document.PageSize.GetBottom(spacing));
                    // The leading spaces move this text rightward from the left offset of 15
                    // points.
                    cb.ShowText("                                                               NÃO É DOCUMENTO FISCAL");

                    cb.SetTextMatrix(document.PageSize.GetLeft(15), document.PageSize.GetBottom(43));
                    cb.ShowText("É vedada a autenticação deste documento - EXIJA CUPOM FISCAL");                    
                }
                else
                {
                    // Outside PI, the single disclaimer line and the template share baseline 43.
                    spacing = 43;
                    cb.BeginText();
                    cb.SetFontAndSize(bf, 10);
                    cb.SetTextMatrix(document.PageSize.GetLeft(15), document.PageSize.GetBottom(spacing));
                    cb.ShowText("É vedada a autenticação deste documento");
                }
            }
            else
            {
                // Opens a text block here too, so the username code below, which ends with
                // EndText, is balanced in every branch.
                cb.BeginText();
            }

            //Username
            cb.SetFontAndSize(bf, 8);
            // The label's width in points at size 8 lets it end 15 points from the right edge. For
            // example, a width of 120 on a 595-point page gives x = 595 − 135 = 460.
            float pageLeft = bf.GetWidthPoint(NomeUsuario, 8);
            cb.SetTextMatrix(document.PageSize.GetRight(15 + pageLeft), document.PageSize.GetBottom(27));
            cb.ShowText(NomeUsuario);
            cb.EndText();

            // Placed at the username's x and at the spacing height, so it moves with the chosen
            // footer layout.
            cb.AddTemplate(footerTemplate, document.PageSize.GetRight(15 + pageLeft), document.PageSize.GetBottom(spacing));

            //Blocos

            primeiraColuna.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30, writer.DirectContent);

            if (AplicacaoUsaPafEcf || AplicacaoUsaDAV)
            {
                // The second table starts right under the first by subtracting the first table's
                // total height from the same top position.
                segundaColuna.WriteSelectedRows(0, -1, document.Left, document.PageSize.Height - 30 - primeiraColuna.CalculateHeights(), writer.DirectContent);
                primeiraColuna.CalculateHeights();
                segundaColuna.CalculateHeights();
            }
            else
                primeiraColuna.CalculateHeights();

        }
    }
}
