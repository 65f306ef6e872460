/*
 * Lays out a one-page delivery-release PDF from a LiberacaoDeEntregaModel through the Report base
 * built on an iText PdfDocument. The constructor stores the model, sets the top margin, then runs
 * Header and Form in that order. Header adds the letterhead, the title and a table of the
 * vehicle's data. Form then adds the checklist lines. Both methods read the same _model field, and
 * content is appended in call order, so the order of the Add calls is the order on the page.
 */
using System;
using MelveLin.Utils;
using iText.IO.Image;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Relatorios.Resources;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public class LiberacaoDeEntregaReport : Report
    {
        private readonly LiberacaoDeEntregaModel _model;

        public LiberacaoDeEntregaReport(LiberacaoDeEntregaModel model, PdfDocument pdfDoc) : base(pdfDoc)
        {
            // Must be assigned before Header and Form run, because both dereference _model.
            _model = model;

            SetTopMargin(10);

            Header();

            Form();
        }

        private void Header()
        {
            // VerificaMarca is asked whether the model's Marca matches "LX". If it does, the
            // logoIxlaria resource is used, otherwise the default logo. Either way the image is
            // forced to 110x90.
            var image = new Image(ImageDataFactory.Create(MelveLin.Utils.CNPComponentes.CNPMarcas.VerificaMarca(_model.Marca, "LX") ? LogoSelrozo.logoIxlaria : LogoSelrozo.logo));
            image.SetWidth(110);
            image.SetHeight(90);

            // The widths are relative, 10:4:6:3:4:4, summing to 31, and are stretched over the
            // full width. The first column therefore gets about 10/31, or 32%.
            var header = new Table(new float[] { 10f, 4f, 6f, 3f, 4f, 4f })
            .UseAllAvailableWidth();

            // The logo cell spans six rows in column one, so each of the six header rows below
            // supplies exactly five cells for columns 2–6. Adding or removing a cell in any row
            // shifts every following cell.
            header.AddCell(new Cell(6, 1).SetBorder(Border.NO_BORDER).Add(image));

            // First row: the dealership name spans columns 2–3, then two blank cells, then a
            // timestamp in the last column.
            header.AddCell(new Cell(1, 2).Add(new Paragraph(_model.Concessionaria)).SetFontSize(10).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph()).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().SetBorder(Border.NO_BORDER));
            // Prints the generation time in the current culture's format, not a date taken from
            // the model.
            header.AddCell(new Cell().Add(new Paragraph(DateTime.Now.ToString())).SetFontSize(9).SetBorder(Border.NO_BORDER));

            // A row of five blank cells acts as a vertical spacer under the name row.
            header.AddCell(new Cell().SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().SetBorder(Border.NO_BORDER));

            // Each remaining row follows the pattern label, value, blank gap column, label, value.
            header.AddCell(new Cell().Add(new Paragraph("Endereço: ").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph(_model.Endereco).SetFontSize(9)).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph()).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph("Complemento: ").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph(_model.Complemento ?? string.Empty).SetFontSize(9)).SetBorder(Border.NO_BORDER));

            header.AddCell(new Cell().Add(new Paragraph("Bairro: ").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph(_model.Bairro ?? string.Empty).SetFontSize(9)).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph()).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph("CEP: ").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph(_model.CEP ?? string.Empty).SetFontSize(9)).SetBorder(Border.NO_BORDER));

            header.AddCell(new Cell().Add(new Paragraph("Cidade: ").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph(_model.Cidade ?? string.Empty).SetFontSize(9)).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph()).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph("Telefone: ").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            // The number shows as DDD, a hyphen, then the number, but only when Telefone is
            // non-null. For example, DDD 11 and Telefone "55551234" give "11-55551234". A null
            // Telefone leaves the cell empty.
            header.AddCell(new Cell().Add(new Paragraph(_model.Telefone != null ? _model.DDDTelefone.ToString() + "-" + _model.Telefone : "").SetFontSize(9)).SetBorder(Border.NO_BORDER));

            header.AddCell(new Cell().Add(new Paragraph("Email: ").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph(_model.Email ?? string.Empty).SetFontSize(9)).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph()).SetBorder(Border.NO_BORDER));
            header.AddCell(new Cell().Add(new Paragraph("Fax").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            // Same rule as the telephone: the DDD is prefixed only when Fax is non-null.
            header.AddCell(new Cell().Add(new Paragraph(_model.Fax != null ? _model.DDDFax.ToString() + "-" + _model.Fax : "").SetFontSize(9)).SetBorder(Border.NO_BORDER));

            Add(header);

            // A 1pt solid rule separates the letterhead from the title. The empty paragraphs that
            // follow only add vertical space.
            var line = new LineSeparator(new iText.Kernel.Pdf.Canvas.Draw.SolidLine(1f));

            Add(line);
            Add(new Paragraph());
            Add(new Paragraph());
            Add(new Paragraph());
            Add(new Paragraph("LIBERAÇÃO DE ENTREGA").SetTextAlignment(TextAlignment.CENTER));
            Add(new Paragraph());
            Add(new Paragraph());


            // Cells fill left to right in label/value pairs, two pairs per row. Cliente and
            // Consultor share row one, Modelo and Cor Externa row two, and Chassi row three.
            var content = new Table(new float[] { 3f, 20f, 3f, 20f })
            .UseAllAvailableWidth();

            content.AddCell(new Cell().Add(new Paragraph("Cliente: ").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            content.AddCell(new Cell().Add(new Paragraph(_model.Cliente).SetFontSize(9)).SetBorder(Border.NO_BORDER));

            content.AddCell(new Cell().Add(new Paragraph("Consultor: ").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            content.AddCell(new Cell().Add(new Paragraph(_model.Consultor).SetFontSize(9)).SetBorder(Border.NO_BORDER));

            content.AddCell(new Cell().Add(new Paragraph("Modelo:").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            content.AddCell(new Cell().Add(new Paragraph(_model.Modelo).SetFontSize(9)).SetBorder(Border.NO_BORDER));

            content.AddCell(new Cell().Add(new Paragraph("Cor Externa").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            content.AddCell(new Cell().Add(new Paragraph(_model.CorExterna).SetFontSize(9)).SetBorder(Border.NO_BORDER));

            content.AddCell(new Cell().Add(new Paragraph("Chassi:").SetFontSize(9)).SetBorder(Border.NO_BORDER));
            content.AddCell(new Cell().Add(new Paragraph(_model.Chassi).SetFontSize(9)).SetBorder(Border.NO_BORDER));

            // These two blank cells complete the third row's four columns.
            content.AddCell(new Cell().Add(new Paragraph()).SetBorder(Border.NO_BORDER));
            content.AddCell(new Cell().Add(new Paragraph()).SetBorder(Border.NO_BORDER));

            Add(content);
        }

        private void Form()
        {
            Add(new Paragraph(""));
            Add(new Paragraph(""));
            Add(new Paragraph(""));

            // The box holds "X" only when LiberacaoFinanceiro is true; otherwise it stays blank.
            // SetFontSize runs twice and the last call wins, so the line renders at 11.
            var normalLine1 = new Paragraph("1. Liberação do financeiro:                   [  " + (_model.LiberacaoFinanceiro ? "X" : string.Empty) + "  ]  Conferido").SetFontSize(9).SetTextAlignment(TextAlignment.CENTER).SetFontSize(11);
            Add(normalLine1);

            Paragraph normalLine2;
            // Three states. True marks only Conferido, false marks only "Não se aplica", and null
            // falls to the else branch, which leaves both boxes blank. At most one box is ever
            // marked.
            if (_model.DocumentacaoDoUsadoTroca.HasValue)
                normalLine2 = new Paragraph($"2. Documentação do usado na troca:  [  {(_model.DocumentacaoDoUsadoTroca.Value ? "X" : string.Empty)}  ]  Conferido   [  {(!_model.DocumentacaoDoUsadoTroca.Value ? "X" : string.Empty)}  ]  Não se aplica").SetFontSize(9).SetTextAlignment(TextAlignment.CENTER).SetFontSize(11);
            else
                normalLine2 = new Paragraph($"2. Documentação do usado na troca:  [    ]  Conferido   [    ]  Não se aplica").SetFontSize(9).SetTextAlignment(TextAlignment.CENTER).SetFontSize(11);

            Add(normalLine2);
        }
    }
}
