/*
 * Builds a PDF page decoration for a budget report from one header model, as an iTextSharp page
 * event. OnOpenDocument prepares a shared font, the writer's direct content and a small template.
 * OnStartPage stamps a red "CANCELADO" watermark under the page content when the model's Situacao
 * is 8. OnEndPage draws a fixed company header table, an optional horizontal rule and a
 * page-number footer on every page, unless the header flag is off. The footer and watermark both
 * use the font created at document open, so that event must run first.
 */
using System;
using MelveLin.DTO.Models.Oficina.Relatorios.AutoShop;
using MelveLin.Geral;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace MelveLin.Oficina.Relatorios.AutoShop;

/// <summary>
/// Evento de Criação de Cabeçalho do Relatório de Autoshop Orçamento
/// </summary>
internal class AutoShopOrcamentoITextEvents : PdfPageEventHelper
{
    /// <summary>
    /// Set in OnOpenDocument and reused by every OnEndPage call for the rule and footer text.
    /// </summary>
    PdfContentByte ContentByte;
    /// <summary>
    /// A 50x50 template placed just after the footer's page number on each page.
    /// </summary>
    PdfTemplate FooterTemplate;
    /// <summary>
    /// Helvetica with CP1252 encoding, not embedded. Also used by the watermark in OnStartPage.
    /// </summary>
    BaseFont BaseFont;
    public AutoShopOrcamentoHeaderModel Model;
    /// <summary>
    /// Set to "S" after each header is drawn, and exposed through FechouPagina for the caller to
    /// read.
    /// </summary>
    private string _fechouPagina;
    /// <summary>
    /// While this holds "S", the next page end draws a rule under the header and then resets it to
    /// "N", so the rule appears once per setting.
    /// </summary>
    private string _header;
    /// <summary>
    /// When false, OnEndPage draws nothing of its own: no header table, no rule and no page number.
    /// </summary>
    private bool Cabecalho;

    public AutoShopOrcamentoITextEvents(AutoShopOrcamentoHeaderModel Model, bool cabecalho = true)
    {
        this.Model = Model;
        Cabecalho = cabecalho;
    }

    public string FechouPagina { get => _fechouPagina; set => _fechouPagina = value; }
    public string Header { get => _header; set => _header = value; }

    /// <summary>
    /// Runs once when the document opens, before any page events. If a DocumentException occurs, it
    /// is swallowed and the fields stay null.
    /// </summary>
    public override void OnOpenDocument(PdfWriter Writer, Document Document)
    {
        try
        {
            BaseFont = BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false);
            ContentByte = Writer.DirectContent;
            FooterTemplate = ContentByte.CreateTemplate(50, 50);
        }
        catch (DocumentException) { }
    }

    /// <summary>
    /// The text goes on DirectContentUnder, so it lies beneath whatever the page body draws. It is
    /// centred on the page and rotated 45 degrees. Any exception is written to standard error and
    /// the page continues without the stamp.
    /// </summary>
    public override void OnStartPage(PdfWriter writer, Document document)
    {
        if (Model.Situacao == 8)
        {
            var x = document.PageSize.Width / 2;
            var y = document.PageSize.Height / 2;
            var rotation = 45f;

            try
            {
                var canvas = writer.DirectContentUnder;
                var baseFont = BaseFont.CreateFont("Helvetica", BaseFont.CP1252, BaseFont.EMBEDDED);
                canvas.BeginText();
                canvas.SetColorFill(BaseColor.RED);
                // This uses the field font from OnOpenDocument, not the local one created just
                // above, at size 80.
                canvas.SetFontAndSize(BaseFont, 80);
                canvas.ShowTextAligned(Element.ALIGN_CENTER, "CANCELADO", x, y, rotation);
                canvas.EndText();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
        }
    }

    public override void OnEndPage(PdfWriter Writer, Document Document)
    {
        base.OnEndPage(Writer, Document);

        if (Cabecalho)
        {
            // There are five columns, widths 90+10+190+190+90 = 570, matching TotalWidth. The
            // 90-point logo sits in column one across seven rows, so each later row adds only four
            // cells: spacer, two 190 cells and a right-hand 90 cell.
            PdfPTable table = new PdfPTable(5);

            table.HorizontalAlignment = 0;
            table.TotalWidth = 570f;
            table.LockedWidth = true;
            table.SetWidths(new float[] { 90f, 10f, 190f, 190f, 90f });

            BaseColor preto = new BaseColor(0, 0, 0);
            Font _standardFont = new Font();
            _standardFont.Size = 10;

            Font _standardFontCabecalho = new Font();
            _standardFontCabecalho.Size = 7;

            Font fonte = new Font();
            fonte.Size = 7;
            // Light grey text, paired with the black backgrounds of the right-column label cells.
            fonte.SetColor(225, 225, 225);

            Font fonteTipoRelatorio = new Font(_standardFontCabecalho.Family, 9, Font.BOLD);

            // When the model has no logo, a blank logo image is used so the seven-row image cell
            // always exists.
            Image logo = FuncoesGerais.PreparaImagemPDF(Model.LogoMarca ?? Images.LogoEmBranco);
            logo.ScaleAbsolute(90f, 90f);
            logo.Border = 0;

            PdfPCell img = new PdfPCell(logo);
            img.Rowspan = 7;
            img.Colspan = 1;
            img.Border = 0;

            // This cell spans both 190 columns in the first row. Every later row fills them
            // separately.
            Paragraph Nomeconcessionario = new Paragraph(Model.Concessionaria ?? String.Empty, _standardFont);
            PdfPCell celNomeconcessionario = new PdfPCell(Nomeconcessionario);
            celNomeconcessionario.Rowspan = 1;
            celNomeconcessionario.Colspan = 2;
            celNomeconcessionario.Border = 0;

            // One spacer cell instance is reused for the 10-point column in every row and for the
            // empty last right-hand cell.
            Paragraph Espaco = new Paragraph();
            PdfPCell celEspaco = new PdfPCell(Espaco);
            celEspaco.Border = 0;
            celEspaco.FixedHeight = 10f;

            Paragraph CabecalhoIdent = new Paragraph(EnumExtension.ObterDescricao((Enum)Model.TipoRelatorio) ?? "", fonte);
            PdfPCell celCabecalhoIdent = new PdfPCell(CabecalhoIdent);
            celCabecalhoIdent.BackgroundColor = preto;
            celCabecalhoIdent.Border = 0;
            celCabecalhoIdent.HorizontalAlignment = 1;

            table.AddCell(img);
            table.AddCell(celEspaco);
            table.AddCell(celNomeconcessionario);
            table.AddCell(celCabecalhoIdent);

            Paragraph endereco = new Paragraph($"End.: {Model.Endereco ?? String.Empty}", _standardFontCabecalho);
            PdfPCell celEndereco = new PdfPCell(endereco);
            celEndereco.Border = 0;

            Paragraph complemento = new Paragraph($"Complemento: {Model.Complemento ?? String.Empty}", _standardFontCabecalho);
            PdfPCell celComplemento = new PdfPCell(complemento);
            celComplemento.Border = 0;

            // Shows the budget number when positive, otherwise Contato. For example, NroOrcamento
            // 0 and Contato 57 print "57".
            PdfPCell celNumero = new PdfPCell(new Paragraph((Model.NroOrcamento > 0 ? Model.NroOrcamento : Model.Contato).ToString(), _standardFontCabecalho));
            celNumero.BorderWidthLeft = 1f;
            celNumero.BorderWidthRight = 1f;
            celNumero.HorizontalAlignment = 1;

            table.AddCell(celEspaco);
            table.AddCell(celEndereco);
            table.AddCell(celComplemento);
            table.AddCell(celNumero);

            Paragraph Bairro = new Paragraph($"Bairro: {Model.Bairro ?? String.Empty}", _standardFontCabecalho);
            PdfPCell celBairro = new PdfPCell(Bairro);
            celBairro.Border = 0;

            // Every digit is forced, so 12345678 gives "12345-678" and 1310100 gives "01310-100".
            Paragraph cep = new Paragraph($"CEP: {Model.Cep.ToString("00000-000")}", _standardFontCabecalho);
            PdfPCell celCep = new PdfPCell(cep);
            celCep.Border = 0;

            Paragraph DataAbertura = new Paragraph("Data de abertura", fonte);
            PdfPCell celDataAbertura = new PdfPCell(DataAbertura);
            celDataAbertura.BackgroundColor = preto;
            celDataAbertura.Border = 0;
            celDataAbertura.HorizontalAlignment = 1;

            table.AddCell(celEspaco);
            table.AddCell(celBairro);
            table.AddCell(celCep);
            table.AddCell(celDataAbertura);

            Paragraph Cidade = new Paragraph(($"Cidade: {Model.Cidade ?? String.Empty}") + ($"     UF: {Model.Uf}"), _standardFontCabecalho);
            PdfPCell celCidade = new PdfPCell(Cidade);
            celCidade.Border = 0;

            // The area code is printed only when positive, and the "#" digits are optional. So 11
            // and 12345678 give "Telefone: 11 - 1234-5678", 1234567 gives "123-4567", and zeros
            // for both give "Telefone:  - ".
            var telefone = $"Telefone: {(Model.DddTelefone > 0 ? Model.DddTelefone.ToString() : "")} - {(Model.Telefone > 0 ? Model.Telefone.ToString("####-####") : "")}";
            Paragraph Telefone = new Paragraph(telefone, _standardFontCabecalho);
            PdfPCell celTelefone = new PdfPCell(Telefone);
            celTelefone.Border = 0;

            // The right column pairs a black label cell with a bordered value cell below it.
            // DataEmissao fills the "Data de abertura" slot.
            Paragraph celDtAbertura = new Paragraph(Model.DataEmissao.ToString("dd/MM/yyyy HH:mm:ss"), _standardFontCabecalho);
            PdfPCell Cel08 = new PdfPCell(celDtAbertura);
            Cel08.BorderWidthLeft = 1f;
            Cel08.BorderWidthRight = 1f;
            Cel08.HorizontalAlignment = 1;

            table.AddCell(celEspaco);
            table.AddCell(celCidade);
            table.AddCell(celTelefone);
            table.AddCell(Cel08);

            Paragraph Email = new Paragraph($"E-Mail: {Model.Email ?? String.Empty}", _standardFontCabecalho);
            PdfPCell celEmail = new PdfPCell(Email);
            celEmail.Border = 0;

            // This works the same way as the phone, with five leading digits. For example,
            // 912345678 gives "91234-5678".
            var celular = $"Celular: {(Model.DddCelular > 0 ? Model.DddCelular.ToString() : "")} - {(Model.Celular > 0 ? Model.Celular.ToString("#####-####") : "")}";
            Paragraph Celular = new Paragraph(celular, _standardFontCabecalho);
            PdfPCell celCelular = new PdfPCell(Celular);
            celCelular.Border = 0;

            Paragraph DataImpressao = new Paragraph("Data de Impressão", fonte);
            PdfPCell celDataImpressao = new PdfPCell(DataImpressao);
            celDataImpressao.BackgroundColor = preto;
            celDataImpressao.Border = 0;
            celDataImpressao.HorizontalAlignment = 1;

            table.AddCell(celEspaco);
            table.AddCell(celEmail);
            table.AddCell(celCelular);
            table.AddCell(celDataImpressao);

            // Every digit is forced, so 12345678000195 gives "12.345.678/0001-95", and shorter
            // numbers gain leading zeros.
            var cnpj = $"CNPJ: {Model.Cnpj.ToLong().ToString(@"00\.000\.000\/0000\-00")}";
            Paragraph CNPJ = new Paragraph(cnpj, _standardFontCabecalho);
            PdfPCell celCNPJ = new PdfPCell(CNPJ);
            celCNPJ.Border = 0;

            Paragraph IEstadual = new Paragraph("Ins. Estadual: " + Model.InscricaoEstadual, _standardFontCabecalho);
            PdfPCell celIEstadual = new PdfPCell(IEstadual);
            celIEstadual.Border = 0;

            // The print time is taken fresh at each page end, so pages of one document can show
            // different seconds.
            Paragraph Datagravacao = new Paragraph(DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), _standardFontCabecalho);
            PdfPCell celDataEmissao = new PdfPCell(Datagravacao);
            celDataEmissao.BorderWidthLeft = 1f;
            celDataEmissao.BorderWidthRight = 1f;
            // Only this value cell gets a bottom border, closing the box that starts at the report
            // identifier cell.
            celDataEmissao.BorderWidthBottom = 1f;
            celDataEmissao.HorizontalAlignment = 1;

            table.AddCell(celEspaco);
            table.AddCell(celCNPJ);
            table.AddCell(celIEstadual);
            table.AddCell(celDataEmissao);

            Paragraph Atendente = new Paragraph($"Atendente: {Model.Atendente}", _standardFontCabecalho);
            PdfPCell celAtendente = new PdfPCell(Atendente);
            celAtendente.Border = 0;

            Paragraph Iestadual = new Paragraph("Ins. Municipal: " + Model.InscricaoMunicipal, _standardFontCabecalho);
            PdfPCell CelIestadual = new PdfPCell(Iestadual);
            CelIestadual.Border = 0;

            table.AddCell(celEspaco);
            table.AddCell(celAtendente);
            table.AddCell(CelIestadual);
            table.AddCell(celEspaco);

            // A full-width, 1-point-high empty row separates the seven header rows from the title
            // bar.
            Paragraph TitLinha = new Paragraph($"{string.Empty}", _standardFontCabecalho);
            PdfPCell celTitLinha = new PdfPCell(TitLinha);
            celTitLinha.Border = 0;
            celTitLinha.Colspan = 5;
            celTitLinha.FixedHeight = 1f;

            table.AddCell(celTitLinha);

            Paragraph TitCabecalho = new Paragraph(Model.DescricaoTipoRelatorio?.ToUpper() ?? "", fonteTipoRelatorio);
            PdfPCell celTitCabecalho = new PdfPCell(TitCabecalho);
            celTitCabecalho.BorderWidthTop = 1f;
            celTitCabecalho.BorderWidthLeft = 1f;
            celTitCabecalho.BorderWidthRight = 1f;
            celTitCabecalho.BorderWidthBottom = 1f;
            celTitCabecalho.HorizontalAlignment = 1;
            celTitCabecalho.FixedHeight = 15f;
            celTitCabecalho.Colspan = 5;

            table.AddCell(celTitCabecalho);

            // Writes all rows (0 to -1) as absolutely positioned content, with the top-left corner
            // 15 points in from the left and top edges. It does not take part in the document
            // flow.
            table.WriteSelectedRows(0, -1, 15, Document.PageSize.Height - 15, Writer.DirectContent);

            FechouPagina = "S";

            if (Header == "S")
            {
                // The rule runs from x = 15 to 10 points short of the right edge, 126 points below
                // the top of the page.
                ContentByte.MoveTo(15, Document.PageSize.Height - 126);
                ContentByte.LineTo(Document.PageSize.Width - 10, Document.PageSize.Height - 126);
                ContentByte.Stroke();
                Header = "N";
            }

            // Writer.PageNumber is the page being closed, since this runs in OnEndPage.
            String text = "Página " + Writer.PageNumber.ToString();
            ContentByte.BeginText();
            ContentByte.SetFontAndSize(BaseFont, 8);
            // The text starts 50 points left of the right edge and 30 points above the bottom. On
            // a 595-point-wide page, that is x = 545, y = 30.
            ContentByte.SetTextMatrix(Document.PageSize.GetRight(50), Document.PageSize.GetBottom(30));
            ContentByte.ShowText(text);
            ContentByte.EndText();

            // Measuring the text at the same size 8 places the template right where the
            // page-number text ends.
            float len = BaseFont.GetWidthPoint(text, 8);
            ContentByte.AddTemplate(FooterTemplate, Document.PageSize.GetRight(50) + len, Document.PageSize.GetBottom(30));
        }
    }
}
