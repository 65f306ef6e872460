/*
 * Adds a header, a page number and, when needed, a watermark to each page of a budget PDF built
 * with iTextSharp. OnOpenDocument runs first and sets up the shared font, the direct content and a
 * small footer template that the other handlers use. OnStartPage stamps a red diagonal "CANCELADO"
 * under the page content when Model.Situacao equals 8. OnEndPage, while the header flag is on,
 * draws a table of company and budget data at the top of the page, may draw a rule once, and
 * writes "Página N" with the template placed after it. Callers share state through the string
 * flags FechouPagina and Header, which hold "S" or "N".
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;


namespace MelveLin.Geral.Compartilhado.Relatorios.Bematech;

internal class BematechOrcamentoITextEvents : PdfPageEventHelper
{

    /// <summary>
    /// These three fields are null until OnOpenDocument sets them, so any handler that uses them
    /// must run after the document is opened.
    /// </summary>
    private PdfContentByte ContentByte;
    private PdfTemplate FooterTemplate;
    private BaseFont BaseFont = null;
    public BematechOrcamentoHeaderModel Model;
    private string _fechouPagina;
    private string _header;
    /// <summary>
    /// When false, OnEndPage only calls the base handler, so neither the header table nor the page
    /// number is drawn.
    /// </summary>
    private bool Cabecalho = true;


    /// <summary>
    /// cabecalho defaults to true, so a caller passing only the model gets the full header on every
    /// page.
    /// </summary>
    public BematechOrcamentoITextEvents(BematechOrcamentoHeaderModel Model, bool cabecalho = true)
    {
        this.Model = Model;
        this.Cabecalho = cabecalho;
    }

    public string FechouPagina
    {
        get { return _fechouPagina; }
        set { _fechouPagina = value; }
    }

    public string Header
    {
        get { return _header; }
        set { _header = value; }
    }

    public override void OnOpenDocument(PdfWriter Writer, Document Document)
    {
        try
        {
            BaseFont = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            ContentByte = Writer.DirectContent;
            // The same template is added on every page at the page-number position, so anything
            // later drawn into it appears on all pages at once.
            FooterTemplate = ContentByte.CreateTemplate(50, 50);
        }
        catch (DocumentException)
        { }
    }

    public override void OnStartPage(PdfWriter writer, Document document)
    {
        // The watermark depends only on Situacao equalling 8; for any other value, pages start
        // with nothing drawn.
        if (Model.Situacao == 8)
        {
            // The centre of the page is the anchor point for the centred, rotated text.
            float x = document.PageSize.Width / 2;
            float y = document.PageSize.Height / 2;
            float anguloRotacao = 45;

            try
            {
                // DirectContentUnder is drawn beneath the page's normal content, so body text
                // stays readable over the watermark.
                PdfContentByte camadaFundo = writer.DirectContentUnder;
                camadaFundo.BeginText();
                camadaFundo.SetColorFill(BaseColor.RED);
                // The font set here is the shared BaseFont from OnOpenDocument; anguloRotacao (45) is
                // a rotation angle in degrees, giving the watermark its diagonal slant.
                camadaFundo.SetFontAndSize(BaseFont, 80);
                camadaFundo.ShowTextAligned(PdfContentByte.ALIGN_CENTER, "CANCELADO", x, y, anguloRotacao);
                camadaFundo.EndText();
            }
            catch (Exception e)
            {
                // A failure here is only logged, and the page goes on without the watermark.
                Console.Error.WriteLine(e.Message);
            }
        }
        ;
    }

    public override void OnEndPage(PdfWriter Writer, Document Document)
    {
        base.OnEndPage(Writer, Document);

        if (this.Cabecalho)
        {
            // The widths 90+10+190+190+90 add up to the 570 TotalWidth, and LockedWidth makes them
            // absolute points. The columns hold the logo, a spacer, two data columns and a right
            // column of labelled boxes.
            PdfPTable table = new PdfPTable(5);
            table.HorizontalAlignment = Element.ALIGN_LEFT;
            table.TotalWidth = 570;
            table.LockedWidth = true;
            table.SetWidths([90, 10, 190, 190, 90]);

            BaseColor corFundo = new BaseColor(0, 0, 0);
            Font fontTitle = new Font
            {
                Size = 10
            };
            Font fontColunas = new Font
            {
                Size = 7
            };
            Font fontTitleTable = new Font
            {
                Size = 7
            };
            // Light grey text is used for the black-background title cells in the right column.
            fontTitleTable.SetColor(225, 225, 225);
            Font fontRelatorio = new Font(fontColunas.Family, 9, Font.BOLD);

            // When the model has no logo, the LogoEmBranco image takes its place.
            Image logo = FuncoesGerais.PreparaImagemPDF(Model.LogoMarca ?? Images.LogoEmBranco);
            logo.ScaleAbsolute(90, 90);
            logo.Border = Rectangle.NO_BORDER;

            PdfPCell cell03 = new PdfPCell(logo);
            // The logo spans the first seven rows, so each of those rows adds only four cells,
            // starting with the cell05 spacer in column two.
            cell03.Rowspan = 7;
            cell03.Colspan = 1;
            cell03.Border = Rectangle.NO_BORDER;

            PdfPCell cell04 = new PdfPCell(new Paragraph(Model.Concessionaria ?? string.Empty, fontTitle));
            cell04.Rowspan = 1;
            cell04.Colspan = 2;
            cell04.Border = Rectangle.NO_BORDER;

            PdfPCell cell05 = new PdfPCell(new Paragraph());
            cell05.Border = Rectangle.NO_BORDER;
            cell05.FixedHeight = 10;

            PdfPCell cell10 = new PdfPCell(new Paragraph(EnumExtension.ObterDescricao(Model.TipoRelatorio) ?? "", fontTitleTable));
            cell10.BackgroundColor = corFundo;
            cell10.Border = Rectangle.NO_BORDER;
            cell10.HorizontalAlignment = Element.ALIGN_CENTER;


            table.AddCell(cell03);
            table.AddCell(cell05);
            table.AddCell(cell04);
            table.AddCell(cell10);


            PdfPCell cell13 = new PdfPCell(new Paragraph("End.: " + (Model.Endereco ?? string.Empty), fontColunas));
            cell13.Border = Rectangle.NO_BORDER;

            PdfPCell cell14 = new PdfPCell(new Paragraph("Complemento: " + (Model.Complemento ?? string.Empty), fontColunas));
            cell14.Border = Rectangle.NO_BORDER;

            // This shows NroOrcamento when it is positive and Contato otherwise; for example,
            // NroOrcamento 0 with Contato 57 prints "57". Appending "" turns the number into a
            // string.
            PdfPCell cell18 = new PdfPCell(new Paragraph((Model.NroOrcamento > 0 ? Model.NroOrcamento : Model.Contato) + "", fontColunas));
            cell18.BorderWidthLeft = 1;
            cell18.BorderWidthRight = 1;
            cell18.HorizontalAlignment = Element.ALIGN_CENTER;

            table.AddCell(cell05);
            table.AddCell(cell13);
            table.AddCell(cell14);
            table.AddCell(cell18);


            PdfPCell cell19 = new PdfPCell(new Paragraph("Bairro: " + (Model.Bairro ?? string.Empty), fontColunas));
            cell19.Border = Rectangle.NO_BORDER;

            // With this format a CEP of 1310100 prints as "01310-100": the zero placeholders force
            // every digit, so a leading zero is kept.
            PdfPCell cell20 = new PdfPCell(new Paragraph("CEP: " + Model.Cep.ToString("00000-000"), fontColunas));
            cell20.Border = Rectangle.NO_BORDER;

            PdfPCell cell21 = new PdfPCell(new Paragraph("Data de abertura", fontTitleTable));
            cell21.BackgroundColor = corFundo;
            cell21.Border = Rectangle.NO_BORDER;
            cell21.HorizontalAlignment = Element.ALIGN_CENTER;

            table.AddCell(cell05);
            table.AddCell(cell19);
            table.AddCell(cell20);
            table.AddCell(cell21);


            PdfPCell cell24 = new PdfPCell(new Paragraph("Cidade: " + (Model.Cidade ?? string.Empty) + "     UF: " + Model.Uf, fontColunas));
            cell24.Border = Rectangle.NO_BORDER;

            // A phone of 32345678 prints as "3234-5678". A DDD or number of zero or less becomes
            // empty, which leaves "Telefone:  - ".
            PdfPCell cell25 = new PdfPCell(new Paragraph("Telefone: " + (Model.DddTelefone > 0 ? Model.DddTelefone.ToString() : "") + " - " + (Model.Telefone > 0 ? Model.Telefone.ToString("####-####") : ""), fontColunas));
            cell25.Border = Rectangle.NO_BORDER;

            PdfPCell cell26 = new PdfPCell(new Paragraph(Model.DataEmissao.ToString("dd/MM/yyyy HH:mm:ss"), fontColunas));
            cell26.BorderWidthLeft = 1;
            cell26.BorderWidthRight = 1;
            cell26.HorizontalAlignment = Element.ALIGN_CENTER;

            table.AddCell(cell05);
            table.AddCell(cell24);
            table.AddCell(cell25);
            table.AddCell(cell26);

            PdfPCell cell29 = new PdfPCell(new Paragraph("E-Mail: " + (Model.Email ?? string.Empty), fontColunas));
            cell29.Border = Rectangle.NO_BORDER;

            PdfPCell cell30 = new PdfPCell(new Paragraph("Fax: " + (Model.DddFax > 0 ? Model.DddFax.ToString() : "") + " - " + (Model.Fax > 0 ? Model.Fax.ToString("####-####") : ""), fontColunas));
            cell30.Border = Rectangle.NO_BORDER;

            PdfPCell cell31 = new PdfPCell(new Paragraph("Data de Impressão", fontTitleTable));
            cell31.BackgroundColor = corFundo;
            cell31.Border = Rectangle.NO_BORDER;
            cell31.HorizontalAlignment = Element.ALIGN_CENTER;

            table.AddCell(cell05);
            table.AddCell(cell29);
            table.AddCell(cell30);
            table.AddCell(cell31);


            // The numeric CNPJ is masked with escaped literal punctuation, so 11222333000181
            // prints as "11.222.333/0001-81". The zero placeholders keep leading zeros.
            PdfPCell cell34 = new PdfPCell(new Paragraph("CNPJ: " + Model.Cnpj.ToLong().ToString(@"00\.000\.000\/0000\-00"), fontColunas));
            cell34.Border = Rectangle.NO_BORDER;

            PdfPCell cell35 = new PdfPCell(new Paragraph("Ins. Estadual: " + Model.InscricaoEstadual, fontColunas));
            cell35.Border = Rectangle.NO_BORDER;

            // The print time is read again each time a page ends, so pages of one document can
            // show different seconds.
            PdfPCell cell36 = new PdfPCell(new Paragraph(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), fontColunas));
            cell36.BorderWidthLeft = 1;
            cell36.BorderWidthRight = 1;
            cell36.BorderWidthBottom = 1;
            cell36.HorizontalAlignment = Element.ALIGN_CENTER;

            table.AddCell(cell05);
            table.AddCell(cell34);
            table.AddCell(cell35);
            table.AddCell(cell36);

            PdfPCell cell39 = new PdfPCell(new Paragraph("Atendente: " + Model.Atendente, fontColunas));
            cell39.Border = Rectangle.NO_BORDER;

            PdfPCell cell40 = new PdfPCell(new Paragraph("Ins. Municipal: " + Model.InscricaoMunicipal, fontColunas));
            cell40.Border = Rectangle.NO_BORDER;

            table.AddCell(cell05);
            table.AddCell(cell39);
            table.AddCell(cell40);
            // The final cell05 fills the right column of the seventh row, which has no box.
            table.AddCell(cell05);

            // This is a 1-point full-width spacer row between the seven-row block and the report
            // title.
            PdfPCell cell43 = new PdfPCell(new Paragraph(string.Empty, fontColunas));
            cell43.Border = Rectangle.NO_BORDER;
            cell43.Colspan = 5;
            cell43.FixedHeight = 1;
            table.AddCell(cell43);




            // The report description is shown uppercased in a bordered, centred box 15 points high
            // across all five columns.
            cell43 = new PdfPCell(new Paragraph(Model.DescricaoTipoRelatorio?.ToUpper() ?? "", fontRelatorio));
            cell43.BorderWidthTop = 1;
            cell43.BorderWidthLeft = 1;
            cell43.BorderWidthRight = 1;
            cell43.BorderWidthBottom = 1;
            cell43.HorizontalAlignment = Element.ALIGN_CENTER;
            cell43.FixedHeight = 15;
            cell43.Colspan = 5;

            table.AddCell(cell43);

            // Rows 0 to -1 write the whole table, with its top-left corner 15 points in from the
            // left and 15 points below the top, over the page content.
            table.WriteSelectedRows(0, -1, 15, Document.PageSize.Height - 15, Writer.DirectContent);

            // This is set to "S" on every page where the header is drawn.
            FechouPagina = "S";

            // The horizontal rule 126 points below the top is drawn only while Header is "S".
            // Resetting it to "N" limits it to one page unless the caller sets it again.
            if (Header == "S")
            {
                ContentByte.MoveTo(15, Document.PageSize.Height - 126);
                ContentByte.LineTo(Document.PageSize.Width - 10, Document.PageSize.Height - 126);

                ContentByte.Stroke();

                Header = "N";
            }

            string textoPagina = "Página " + Writer.PageNumber.ToString();
            ContentByte.BeginText();
            ContentByte.SetFontAndSize(BaseFont, 8);
            // The page number starts 50 points from the right edge and 30 points above the bottom.
            ContentByte.SetTextMatrix(Document.PageSize.GetRight(50), Document.PageSize.GetBottom(30));
            ContentByte.ShowText(textoPagina);
            ContentByte.EndText();
            // The text width at size 8 puts the template right after the page number. For "Página
            // 3" with width w, the template's x is right − 50 + w.
            float larguraTexto = BaseFont.GetWidthPoint(textoPagina, 8);
            ContentByte.AddTemplate(FooterTemplate, Document.PageSize.GetRight(50) + larguraTexto, Document.PageSize.GetBottom(30));
        }
    }
}
