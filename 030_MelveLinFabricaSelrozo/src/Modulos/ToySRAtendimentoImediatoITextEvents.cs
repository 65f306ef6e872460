/*
 * Two iTextSharp page-event helpers stamp a running header and a page label onto every page of an
 * "S/R - Atendimento Imediato" report, reading header values from a shared
 * SRAtendimentoRelatoriosCabecalho. OnOpenDocument runs once and caches a Helvetica font, the
 * writer's direct-content canvas and a 50x50 template. OnEndPage runs for each finished page and
 * uses those cached objects, so it depends on OnOpenDocument having succeeded first. OnEndPage
 * builds header tables and writes them at absolute positions near the top edge, strokes horizontal
 * rules, and prints "Página N" near the bottom-right corner. The first helper adds client counts
 * and a row of column headings; the second adds a pending-parts label and has only one band of
 * rules.
 */
using System;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToySRAtendimentoImediatoModel;

namespace MelveLin.Fabrica.Selrozo.Modulos;

/// <summary>
/// Page-event handler for the main report; its header carries client counts and a ten-column
/// heading row with separate totals, served ("Atendidas") and pending ("Pendentes") figures.
/// </summary>
internal class SRAtendimentoRelatorioITextEvents : PdfPageEventHelper
{
    private PdfContentByte cb;
    private PdfTemplate footerTemplate;
    private BaseFont bf = null;

    /// <summary>
    /// Header data read on every page, so changes made to it between pages show up on later pages.
    /// </summary>
    public SRAtendimentoRelatoriosCabecalho _model;

    public SRAtendimentoRelatorioITextEvents(SRAtendimentoRelatoriosCabecalho Model)
    {
        _model = Model;
    }

    /// <summary>
    /// DocumentException and IOException are swallowed, so on failure bf, cb and footerTemplate can
    /// stay unset, and OnEndPage dereferences cb and bf without checks.
    /// </summary>
    public override void OnOpenDocument(PdfWriter writer, Document document)
    {
        try
        {
            bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            cb = writer.DirectContent;
            footerTemplate = cb.CreateTemplate(50, 50);
        }
        catch (DocumentException) { }
        catch (IOException) { }
    }

    /// <summary>
    /// Tables are rebuilt on every page and written directly to the canvas, outside the document
    /// flow, so body content needs a top margin large enough to clear them.
    /// </summary>
    public override void OnEndPage(PdfWriter writer, Document document)
    {
        base.OnEndPage(writer, document);

        // Six logical columns; each row below must total six columns of Colspan, and the 565 width
        // is replaced before the table is written.
        PdfPTable tableLayout = new PdfPTable(6) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = 565f, LockedWidth = true };
        Font fontCabecalho = new Font() { Size = 10 };
        Font fontTitulo = new Font() { Size = 14 };

        // Empty borderless spacer 10 points high, reused as filler wherever a row needs blank
        // columns.
        iTextSharp.text.pdf.PdfPCell cell1 = new PdfPCell(new Paragraph()) { Border = 0, FixedHeight = 10 };

        iTextSharp.text.pdf.PdfPCell cell2 = new PdfPCell(new Paragraph(_model.Concessionaria ?? string.Empty, fontCabecalho))
        {
            Rowspan = 1,
            Colspan = 5,
            Border = 0,
        };

        // Taken afresh on each page and formatted with the current culture, so pages printed
        // across a clock tick can show different times.
        var dataAtual = DateTime.Now;
        iTextSharp.text.pdf.PdfPCell cell3 = new PdfPCell(new Paragraph(dataAtual.ToString(), fontCabecalho)) { Border = 0 };

        // First row: the dealership name spans 5 columns and the timestamp takes the sixth.
        tableLayout.AddCell(cell2);
        tableLayout.AddCell(cell3);

        iTextSharp.text.pdf.PdfPCell cell4 = new PdfPCell(new Paragraph(_model.RazaoSocial ?? string.Empty, fontCabecalho))
        {
            Rowspan = 1,
            Colspan = 6,
            Border = 0
        };
        tableLayout.AddCell(cell4);

        iTextSharp.text.pdf.PdfPCell cell7 = new PdfPCell(new Paragraph("S/R - Atendimento Imediato", fontTitulo))
        {
            Rowspan = 1,
            Colspan = 6,
            HorizontalAlignment = Element.ALIGN_CENTER,
            VerticalAlignment = Element.ALIGN_CENTER,
            Border = 0
        };
        tableLayout.AddCell(cell7);

        // Rule 59 points below the top edge, separating the title rows from the period row.
        cb.MoveTo(13, document.PageSize.Height - 59);
        cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 59);
        cb.Stroke();

        // Period row: three cells of Colspan 2 fill the six columns.
        iTextSharp.text.pdf.PdfPCell cellPeriodo = new PdfPCell(new Paragraph($" Período: {_model.dataInicio.ToString("dd/MM/yyyy")} ate {_model.dataFim.ToString("dd/MM/yyyy")} ", fontCabecalho))
        {
            Rowspan = 1,
            Colspan = 2,
            Border = 0
        };
        // PadLeft(8) right-aligns the count in eight characters; for example, 42 becomes six
        // spaces followed by "42", and longer numbers are not cut.
        iTextSharp.text.pdf.PdfPCell cellClientesCadastrados = new PdfPCell(new Paragraph($"Clientes Cadastrados: {_model.clientesCadastrados.ToString().PadLeft(8)}", fontCabecalho))
        {
            Rowspan = 1,
            Colspan = 2,
            Border = 0,
            HorizontalAlignment = Element.ALIGN_CENTER
        };
        iTextSharp.text.pdf.PdfPCell cellClientesAtivos = new PdfPCell(new Paragraph($"Clientes Ativos: {_model.clientesAtivos.ToString().PadLeft(8)}", fontCabecalho))
        {
            Rowspan = 1,
            Colspan = 2,
            Border = 0,
            HorizontalAlignment = Element.ALIGN_CENTER
        };
        tableLayout.AddCell(cellPeriodo);
        tableLayout.AddCell(cellClientesCadastrados);
        tableLayout.AddCell(cellClientesAtivos);

        // Ten columns: three spacers, six headings and one trailing spacer, so the headings fall
        // in columns 4 to 9.
        PdfPTable tableCategoria = new PdfPTable(10) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = 565f, LockedWidth = true };
        iTextSharp.text.pdf.PdfPCell CellTotalCategoria = new PdfPCell(new Paragraph("Total", fontCabecalho)) { Rowspan = 1, Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
        iTextSharp.text.pdf.PdfPCell CellTotalPercentCategoria = new PdfPCell(new Paragraph("%", fontCabecalho)) { Rowspan = 1, Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
        iTextSharp.text.pdf.PdfPCell CellCategoriaAtendidas = new PdfPCell(new Paragraph("Atendidas", fontCabecalho)) { Rowspan = 1, Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
        iTextSharp.text.pdf.PdfPCell CellCategoriaAtendidasPer = new PdfPCell(new Paragraph("%", fontCabecalho)) { Rowspan = 1, Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
        iTextSharp.text.pdf.PdfPCell CellCategoriaPendentes = new PdfPCell(new Paragraph("Pendentes", fontCabecalho)) { Rowspan = 1, Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
        iTextSharp.text.pdf.PdfPCell CellCategoriaPendentesPer = new PdfPCell(new Paragraph("%", fontCabecalho)) { Rowspan = 1, Colspan = 1, Border = 0, HorizontalAlignment = Element.ALIGN_RIGHT };
        tableCategoria.AddCell(cell1);
        tableCategoria.AddCell(cell1);
        tableCategoria.AddCell(cell1);
        tableCategoria.AddCell(CellTotalCategoria);
        tableCategoria.AddCell(CellTotalPercentCategoria);
        tableCategoria.AddCell(CellCategoriaAtendidas);
        tableCategoria.AddCell(CellCategoriaAtendidasPer);
        tableCategoria.AddCell(CellCategoriaPendentes);
        tableCategoria.AddCell(CellCategoriaPendentesPer);
        tableCategoria.AddCell(cell1);


        // Rule 88 points below the top, closing the heading band that starts at the 59-point rule.
        cb.MoveTo(13, document.PageSize.Height - 88);
        cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 88);
        cb.Stroke();

        // writer.PageNumber is the page being finished, because this runs in OnEndPage.
        string textoPagina = "Página " + writer.PageNumber;

        cb.BeginText();
        cb.SetFontAndSize(bf, 8);
        // The text baseline starts 50 points left of the right edge and 30 points above the
        // bottom.
        cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
        cb.ShowText(textoPagina);
        cb.EndText();
        // Width of the label at 8 points, used to place the template immediately after the label's
        // last character.
        float len = bf.GetWidthPoint(textoPagina, 8);

        cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

        // With LockedWidth set, WriteSelectedRows lays out by TotalWidth, so the table spans the
        // page width minus 10 points on each side; on an A4 page 595 wide, that is 575.
        tableLayout.TotalWidth = document.PageSize.Width - 20;
        tableLayout.WidthPercentage = 100;
        // Rows 0 to -1 mean all rows; the table's top-left corner is 10 points in from the left
        // and 10 points down from the top.
        tableLayout.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);
        tableCategoria.TotalWidth = document.PageSize.Width - 30;
        tableCategoria.WidthPercentage = 100;
        // The heading row is written 70 points below the top, between the rules at 59 and 88, and
        // indented 15 points.
        tableCategoria.WriteSelectedRows(0, -1, 15, document.PageSize.Height - 70, writer.DirectContent);
    }
}

/// <summary>
/// Variant for the pending-parts listing: same font, canvas, template and top rows, but without
/// client counts or heading row, and with one rule at 73 instead of 88.
/// </summary>
internal class SRAtendimentoRelatorioPecasPendentesITextEvents : PdfPageEventHelper
{
    private PdfContentByte cb;
    private PdfTemplate footerTemplate;
    private BaseFont bf = null;

    public SRAtendimentoRelatoriosCabecalho _model;

    public SRAtendimentoRelatorioPecasPendentesITextEvents(SRAtendimentoRelatoriosCabecalho Model)
    {
        _model = Model;
    }

    /// <summary>
    /// The same setup as the first helper, with the same swallowed exceptions and the same
    /// dependency of OnEndPage on it.
    /// </summary>
    public override void OnOpenDocument(PdfWriter writer, Document document)
    {
        try
        {
            bf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.NOT_EMBEDDED);
            cb = writer.DirectContent;
            footerTemplate = cb.CreateTemplate(50, 50);
        }
        catch (DocumentException) { }
        catch (IOException) { }
    }

    /// <summary>
    /// Lays out the same title rows and 59-point rule as the first helper, then a shorter period
    /// row.
    /// </summary>
    public override void OnEndPage(PdfWriter writer, Document document)
    {
        base.OnEndPage(writer, document);

        PdfPTable tableLayout = new PdfPTable(6) { HorizontalAlignment = Element.ALIGN_LEFT, TotalWidth = 565f, LockedWidth = true };
        Font fontCabecalho = new Font() { Size = 10 };
        Font fontTitulo = new Font() { Size = 14 };

        iTextSharp.text.pdf.PdfPCell cell1 = new PdfPCell(new Paragraph()) { Border = 0, FixedHeight = 10 };

        iTextSharp.text.pdf.PdfPCell cell2 = new PdfPCell(new Paragraph(_model.Concessionaria ?? string.Empty, fontCabecalho))
        {
            Rowspan = 1,
            Colspan = 5,
            Border = 0,
        };

        var dataAtual = DateTime.Now;
        iTextSharp.text.pdf.PdfPCell cell3 = new PdfPCell(new Paragraph(dataAtual.ToString(), fontCabecalho)) { Border = 0 };

        tableLayout.AddCell(cell2);
        tableLayout.AddCell(cell3);

        iTextSharp.text.pdf.PdfPCell cell4 = new PdfPCell(new Paragraph(_model.RazaoSocial ?? string.Empty, fontCabecalho))
        {
            Rowspan = 1,
            Colspan = 6,
            Border = 0
        };
        tableLayout.AddCell(cell4);

        iTextSharp.text.pdf.PdfPCell cell7 = new PdfPCell(new Paragraph("S/R - Atendimento Imediato", fontTitulo))
        {
            Rowspan = 1,
            Colspan = 6,
            HorizontalAlignment = Element.ALIGN_CENTER,
            VerticalAlignment = Element.ALIGN_CENTER,
            Border = 0
        };
        tableLayout.AddCell(cell7);

        cb.MoveTo(13, document.PageSize.Height - 59);
        cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 59);
        cb.Stroke();

        iTextSharp.text.pdf.PdfPCell cellPeriodo = new PdfPCell(new Paragraph($" Período: {_model.dataInicio.ToString("dd/MM/yyyy")} ate {_model.dataFim.ToString("dd/MM/yyyy")} ", fontCabecalho))
        {
            Rowspan = 1,
            Colspan = 2,
            Border = 0
        };
        // The variable name aside, this cell holds the fixed "Relatório de Peças Pendentes" label.
        iTextSharp.text.pdf.PdfPCell cellClientesCadastrados = new PdfPCell(new Paragraph("Relatório de Peças Pendentes",
            fontCabecalho))
        {
            Rowspan = 1,
            Colspan = 2,
            Border = 0,
            HorizontalAlignment = Element.ALIGN_CENTER
        };
        tableLayout.AddCell(cellPeriodo);
        tableLayout.AddCell(cellClientesCadastrados);
        // Two single-column spacers bring the row to six columns (2 + 2 + 1 + 1); an incomplete
        // last row is not written by iTextSharp.
        tableLayout.AddCell(cell1);
        tableLayout.AddCell(cell1);

        // Rule 73 points below the top, just under the period row, since this header has no
        // heading row.
        cb.MoveTo(13, document.PageSize.Height - 73);
        cb.LineTo(document.PageSize.Width - 13, document.PageSize.Height - 73);
        cb.Stroke();

        string textoPagina = "Página " + writer.PageNumber;

        cb.BeginText();
        cb.SetFontAndSize(bf, 8);
        cb.SetTextMatrix(document.PageSize.GetRight(50), document.PageSize.GetBottom(30));
        cb.ShowText(textoPagina);
        cb.EndText();
        float len = bf.GetWidthPoint(textoPagina, 8);

        // The same placement as in the first helper: the template sits right after the page label.
        cb.AddTemplate(footerTemplate, document.PageSize.GetRight(50) + len, document.PageSize.GetBottom(30));

        tableLayout.TotalWidth = document.PageSize.Width - 20;
        tableLayout.WidthPercentage = 100;
        // Only the six-column table is written here, with its top-left corner 10 points in from
        // the left and 10 points down from the top.
        tableLayout.WriteSelectedRows(0, -1, 10, document.PageSize.Height - 10, writer.DirectContent);
    }
}
