/*
 * Builds a PDF declaration in which a customer confirms receiving the documents needed to license
 * and plate their vehicle. The constructor stores the model, sets a 10-point top margin and then
 * calls Body, so all content is added during construction. Body lays out a brand-dependent logo, a
 * centered title, two justified paragraphs and a centered signature line, using empty paragraphs
 * as vertical spacing.
 */
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Pdf;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;

using System.IO;
using System.Resources;
using MelveLin.DTO.Models.Faturamento;
using Image = iText.Layout.Element.Image;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.Selrozo.Relatorios.Resources;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
  public class TermoEplacamentoReport : Report
  {
    readonly TermoEmplacamentoModel _model;

    public TermoEplacamentoReport(TermoEmplacamentoModel model, PdfDocument pdfDoc) : base(pdfDoc)
    {
      _model = model;
      SetTopMargin(10);

      // Body runs inside the constructor, so content is already added when the caller gets the
      // object; calling Body again would add everything a second time.
      Body();

    }

    public void Body()
    {
      // Uses the alternate logo resource when CNPMarcas.VerificaMarca returns true for the model's
      // Marca and "LX"; otherwise the default logo.
      Image logo = new Image(ImageDataFactory.Create(CNPMarcas.VerificaMarca(_model.Marca, "LX") ? LogoSelrozo.logoIxlaria : LogoSelrozo.logo));
      logo.SetWidth(185.00f);
      logo.SetHeight(150.00f);
      logo.SetRelativePosition(170, 1, 210, 750);
      Add(logo);

      // Empty paragraphs serve only as vertical spacers; the number of them sets each gap.
      Add(new Paragraph(""));
      Add(new Paragraph(""));
      Add(new Paragraph(""));
      Paragraph p = new Paragraph("TERMO DE DECLARAÇÃO");
      p.SetTextAlignment(TextAlignment.CENTER).SetFontSize(14).SetBold();
      Add(p);

      Add(new Paragraph("")); 
      Add(new Paragraph(""));
      Add(new Paragraph(""));

      // Model values are interpolated as they are; a null field becomes empty text inside the
      // sentence.
      Paragraph p2 = new Paragraph($"Eu, {_model.Cliente}, portador da carteira de identidade RG nº {_model.RG} -, devidamente inscrito no CPF: {_model.CPF}, residente e domiciliado na {_model.Endereco}, declaro que retirei nessa data todos os documentos necessários para possibilitar os devidos trâmites de licenciamento e emplacamento do veículo por mim adquirido.");
      p2.SetTextAlignment(TextAlignment.JUSTIFIED).SetFontSize(10);
      Add(p2);

      Add(new Paragraph(""));
      Add(new Paragraph(""));
      Add(new Paragraph(""));

      Paragraph p3 = new Paragraph("Declaro, ainda, ter sido devidamente orientado a providenciar o licenciamento e o emplacamento imediatamente, com a finalidade de reduzir as chances de ocorrência de eventuais atos indevidos, lícitos, ou ilícitos, cometidos por terceiros.");
      p3.SetTextAlignment(TextAlignment.JUSTIFIED).SetFontSize(10);
      Add(p3);

      Add(new Paragraph(""));
      Add(new Paragraph(""));
      Add(new Paragraph(""));
      Add(new Paragraph(""));
      // The newline puts the signature caption directly below the underscore line.
      Paragraph p4 = new Paragraph($"_____________________________________________________________________________________________\n(Assinatura do Cliente ou de seu Representante Legal)");
      p4.SetTextAlignment(TextAlignment.CENTER).SetFontSize(10);
      Add(p4);
    }

  }
}
