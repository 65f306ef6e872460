/*
 * Renders one payment coupon as a PDF in memory and returns its bytes. The coupon carries a title,
 * the customer name, the amount in Brazilian currency, the QR image when there is one and a
 * reading hint, all centred on a narrow page. The model given to the constructor is the only
 * input. Each GeraRelatorio call builds a new document.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using MelveLin.DTO.Models.Oficina;
using System;
using System.Globalization;
using System.IO;
using Font = iTextSharp.text.Font;

namespace MelveLin.Application.Financeiro.Modulo
{
    /// <summary>
    /// The QR Beltaro payment coupon: a receipt-width PDF (80 mm) with the customer's name, the
    /// amount and the payment QR code, which the model carries as a Base64 PNG.
    /// </summary>
    public class RelatorioQrBeltaroCupomModulo
    {
        private readonly RelatorioQrBeltaroCupomModel modelo;

        public RelatorioQrBeltaroCupomModulo(RelatorioQrBeltaroCupomModel modelo)
        {
            this.modelo = modelo;
        }

        public byte[] GeraRelatorio()
        {
            // 80 mm wide (226.8 points), tall enough for the three blocks.
            var pagina = new Rectangle(226.8f, 340f);

            using (var saida = new MemoryStream())
            {
                // Close, and then Dispose at the end of this block, finish the PDF in the stream.
                // That is why ToArray is read outside this block.
                using (var documento = new Document(pagina, 10, 10, 10, 10))
                {
                    PdfWriter.GetInstance(documento, saida);
                    documento.Open();

                    var fonteTitulo = new Font(Font.HELVETICA, 11, Font.BOLD);
                    var fonteTexto = new Font(Font.HELVETICA, 9, Font.NORMAL);

                    documento.Add(new Paragraph("PAGAMENTO QR BELTARO", fonteTitulo) { Alignment = Element.ALIGN_CENTER });
                    documento.Add(new Paragraph(modelo.Nome ?? string.Empty, fonteTexto) { Alignment = Element.ALIGN_CENTER });
                    // The fixed pt-BR culture formats 1234.5 as R$ 1.234,50 whatever the server's
                    // culture is.
                    documento.Add(new Paragraph("Valor: " + modelo.Valor.ToString("C", new CultureInfo("pt-BR")), fonteTitulo) { Alignment = Element.ALIGN_CENTER });

                    // A null or empty QrCode leaves the image out. A value that isn't valid Base64
                    // makes FromBase64String throw FormatException.
                    if (!string.IsNullOrEmpty(modelo.QrCode))
                    {
                        var imagem = Image.GetInstance(Convert.FromBase64String(modelo.QrCode));
                        // Keeps the aspect ratio within 180 points, inside the 206.8 points left
                        // by the 10-point side margins.
                        imagem.ScaleToFit(180f, 180f);
                        imagem.Alignment = Element.ALIGN_CENTER;
                        documento.Add(imagem);
                    }

                    documento.Add(new Paragraph("Leia o QR Code para efetuar o pagamento.", fonteTexto) { Alignment = Element.ALIGN_CENTER });
                    documento.Close();
                }

                return saida.ToArray();
            }
        }
    }
}
