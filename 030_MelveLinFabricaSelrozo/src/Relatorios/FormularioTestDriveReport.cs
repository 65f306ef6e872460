/*
 * Builds a one-page test-drive form on the PDF document it is given. The constructor stores the
 * model, sets the top margin and runs Body straight away. Body adds, in page order, a logo chosen
 * by brand, the title, client and vehicle fields from the model, a liability term, lines to fill
 * in by hand, and an image fixed at the foot of page 1.
 */
using iText.Layout.Properties;
using iText.Layout.Element;
using iText.Kernel.Pdf;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils.CNPComponentes;
using iText.Kernel.Geom;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.Selrozo.Relatorios.Resources;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{

    public class FormularioTestDriveReport : Report
    {

        public RelatorioTestDriveModel Dados;

        /// <summary>
        /// Dados is assigned before Body because Body reads it throughout. A null model fails at
        /// the Marca check, and calling Body a second time would add every element again.
        /// </summary>
        public FormularioTestDriveReport(RelatorioTestDriveModel _dados, PdfDocument pdfDoc) : base(pdfDoc)
        {

            Dados = _dados;

            // The margin is set before Body so it is already in place when the first element is
            // added.
            SetTopMargin(10);
            Body();
        }

        public void Body()
        {
            // The logoIxlaria resource is used only when VerificaMarca accepts Marca for the code
            // "LX"; any other result uses the default logo.
            var logo = CNPMarcas.VerificaMarca(Dados.Marca, "LX")
                ? LogoSelrozo.logoIxlaria
                : LogoSelrozo.logo;

            var img = new Image(iText.IO.Image.ImageDataFactory.Create(logo));
            img.SetWidth(185f);
            img.SetHeight(150f);

            // Shifts the image by these left, top, right and bottom offsets from where it would
            // sit in the normal flow.
            img.SetRelativePosition(170, 1, 210, 750);
            Add(img);

            // The empty paragraph adds a line of space between the logo and the title.
            Add(new Paragraph(""));

            var paragraph = new Paragraph("FORMULÁRIO TEST-DRIVE").SetTextAlignment(TextAlignment.CENTER).SetFontSize(14).SetBold();
            Add(paragraph);

            // Labels are padded with spaces to line the values up. The default font is not
            // fixed-width, so the alignment is only approximate.
            var paragraphPlace = new Paragraph("Ficha:                                " + Dados.Ficha).SetFontSize(10);
            Add(paragraphPlace);

            var paragraphInterested = new Paragraph("Nome:                               " + Dados.NomeCliente).SetFontSize(10);
            Add(paragraphInterested);

            var paragraphAboutMoney = new Paragraph("Nº da Habilitação:             " + Dados.CarteiraHabilitacao).SetFontSize(10);
            Add(paragraphAboutMoney);

            var paragraphComments = new Paragraph("Validade:                           " + Dados.CarteiraHabilitacaoValidade).SetFontSize(10);
            Add(paragraphComments);

            var paragraphClosingComments = new Paragraph("Veículo a ser testado:       " + Dados.Modelo).SetFontSize(10);
            Add(paragraphClosingComments);

            var paragraphVehicleTestRemove = new Paragraph("Cor:                                   " + Dados.CorExterna).SetFontSize(10);
            Add(paragraphVehicleTestRemove);

            var paragraphTestDrivePerformed = new Paragraph("Placa:                                " + Dados.Placa).SetFontSize(10);
            Add(paragraphTestDrivePerformed);

            var documento = new Paragraph("TERMO DE RESPONSABILIDADE").SetFontSize(14).SetBold();
            Add(documento);

            var paragraphTermo = new Paragraph("'Declaro estar em plenas condições físicas e psicológicas para dirigir o veículo de propriedade da Distribuidora: declaro ainda, responsabilizar-me civil e criminalmente, de acordo com as estipulações da legislação vigente, por todos e quaisquer fatos oriundos de minha conduta na direção do veículo que me foi confiado pela preferida empresa, inclusive perante terceiros, obrigando-me a responder pessoalmente por danos materiais e morais que eventualmente vier a causar ou sofrer, isentando-a de toda e qualquer responsabilidade nesse sentido'.").SetFontSize(10);
            Add(paragraphTermo);

            Add(new Paragraph(""));

            var paragraphAssinaRelatorio = new Paragraph("Declaro ter lido e estar ciente da declaração contida nesse termo").SetFontSize(10);
            Add(paragraphAssinaRelatorio);

            // The underscores leave blanks for the start and end date and time of the drive.
            var paragraphAssinaCliente = new Paragraph("Percurso de:  ___/___/______  ___:___  até: ___/___/___   ___:___").SetFontSize(10);
            Add(paragraphAssinaCliente);

            var imgCnh = new Image(iText.IO.Image.ImageDataFactory.Create(CNH.cnh));
            imgCnh.SetWidth(600F);
            // Pins the image to page 1, 10 points from the left and bottom edges and outside the
            // text flow, so it stays there even if the text runs onto another page.
            imgCnh.SetFixedPosition(1, 10f, 10f);
            Add(imgCnh);
        }
    }
}
