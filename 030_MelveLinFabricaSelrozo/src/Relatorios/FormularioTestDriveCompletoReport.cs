/*
 * Lays out a one-page test-drive form as a PDF. It contains a brand logo, the driver and vehicle
 * fields taken from the model, the responsibility term, a line for the route's dates, and a
 * driving-licence image pinned near the bottom of page 1. The constructor stores the model, sets
 * the top margin and calls Body, so the content is added as soon as the object is created.
 */
using iText.Kernel.Pdf;
using iText.IO.Image;
using iText.Layout.Element;
using iText.Layout.Properties;

using MelveLin.DTO.Models.Fabrica.Selrozo;

using CNPMarcas = MelveLin.Utils.CNPComponentes.CNPMarcas;
using MelveLin.Fabrica.Selrozo.Relatorios.Resources;

namespace MelveLin.Fabrica.Selrozo.Relatorios
{
    public class FormularioTestDriveCompletoReport : Report
    {
        /// <summary>
        /// Holds the form values. It is read only in Body, which the constructor calls after
        /// assigning this field.
        /// </summary>
        readonly TestDriveCompletoModel _model;

        public FormularioTestDriveCompletoReport(TestDriveCompletoModel model, PdfDocument pdfDoc) : base(pdfDoc)
        {
            _model = model;
            // The margin is set before Body runs, so the first added element already uses it.
            SetTopMargin(10);
            Body();

        }

        public void Body()
        {
            // One of two embedded logos is chosen, depending on whether CNPMarcas.VerificaMarca
            // matches the model's brand against "LX".
            Image img = new Image(ImageDataFactory

                    .Create(CNPMarcas.VerificaMarca(_model.Marca,"LX") ? LogoSelrozo.logoIxlaria : LogoSelrozo.logo));
            img.SetWidth(185);
            img.SetHeight(150);
            // The logo is offset by relative positioning instead of flowing normally. The empty
            // paragraph that follows gives the title a line after it.
            img.SetRelativePosition(170, 1, 210, 750);
            Add(img);
            Add(new Paragraph(""));

            Paragraph titulo = new Paragraph("FORMULÁRIO TEST-DRIVE")
                            .SetTextAlignment(TextAlignment.CENTER)
                            .SetFontSize(14)
                            .SetBold();
            Add(titulo);

            // The labels are padded with spaces so the values roughly line up. Because the font is
            // proportional, the alignment is only approximate.
            Paragraph nome = new Paragraph("Nome:                               " + _model.Nome)
                            .SetFontSize(10);
            Add(nome);
            Paragraph habilitacao = new Paragraph("Nº da Habilitação:             " + _model.Habilitacao)
                            .SetFontSize(10);
            Add(habilitacao);
            Paragraph validade = new Paragraph("Validade:                           " + _model.Validade)
                            .SetFontSize(10);
            Add(validade);
            Paragraph veiculoTestado = new Paragraph("Veículo a ser testado:       " + _model.VeiculoTestado)
                            .SetFontSize(10);
            Add(veiculoTestado);
            Paragraph cor = new Paragraph("Cor:                                   " + _model.Cor)
                            .SetFontSize(10);
            Add(cor);
            Paragraph placa = new Paragraph("Placa:                                " + _model.PLaca)
                            .SetFontSize(10);
            Add(placa);
            Paragraph termoResponsabilidade = new Paragraph("TERMO DE RESPONSABILIDADE")
                            .SetFontSize(14)
                            .SetBold();
            Add(termoResponsabilidade);
            Paragraph termo = new Paragraph("'Declaro estar em plenas condições físicas e psicológicas para dirigir o veículo de propriedade da Distribuidora: declaro ainda, responsabilizar-me civil e criminalmente, de acordo com as estipulações da legislação vigente, por todos e quaisquer fatos oriundos de minha conduta na direção do veículo que me foi confiado pela preferida empresa, inclusive perante terceiros, obrigando-me a responder pessoalmente por danos materiais e morais que eventualmente vier a causar ou sofrer, isentando-a de toda e qualquer responsabilidade nesse sentido'.")
                            .SetFontSize(10);
            Add(termo);
            Add(new Paragraph(""));
            Paragraph declaracao = new Paragraph("Declaro ter lido e estar ciente da declaração contida nesse termo")
                           .SetFontSize(10);
            Add(declaracao);
            // The underscores leave blanks for writing in the start and end date and time by hand.
            Add(new Paragraph("Percurso de:  ___/___/______  ___:___  até: ___/___/___   ___:___")
                            .SetFontSize(10));
            Image imgCnt = new Image(ImageDataFactory
                            .Create(CNH.cnh));
            imgCnt.SetWidth(600);
            // The image is pinned at 10,10 points on page 1 with a fixed position, so it does not
            // follow the text flow and can overlap other content.
            imgCnt.SetFixedPosition(1, 10, 10);
            Add(imgCnt);
        }
    }
}
