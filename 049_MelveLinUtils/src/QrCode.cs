/*
 * Renders a text as a PNG QR code with error-correction level Q and returns it Base64-encoded. It
 * uses 20 pixels per module, black on white, with a quiet zone.
 */
using QRCoder;
using System.Drawing;

namespace MelveLin.Utils
{
    public class QrCode
    {
        public string GenerarQrCodeBase64(string url)
        {
            var qrGenerator = new QRCodeGenerator();
            var qrCodeData = qrGenerator.CreateQrCode(url, QRCodeGenerator.ECCLevel.Q);
            var qrCode = new Base64QRCode(qrCodeData);
            var tipoImagem = Base64QRCode.ImageType.Png;
            string qrCodeBase64 = qrCode.GetGraphic(20, Color.Black, Color.White, true, tipoImagem);
            
            return qrCodeBase64;
        }
    }
}
