/*
 * Helpers for binary content: one guesses a file extension from the start of Base64 text, and the
 * other serializes an Image to a byte array.
 */
using System.Drawing;
using System.IO;

namespace MelveLin.Infra.Extensions
{
    public static class ImageExtensions
    {
        public static string ObterExtensaoArquivo(string base64)
        {
            if (base64.Length < 5)
            {
                return string.Empty;
            }

            // Only the first five characters count, compared after uppercasing, so "/9j/4..."
            // matches "/9J/4". An unmatched prefix returns an empty string, as does text shorter
            // than five characters.
            switch (base64[0..5].ToUpper())
            {
                case "IVBOR":
                    return "png";
                case "/9J/4":
                    return "jpg";
                case "SUKQA":
                case "TU0AK":
                    return "tif";
                case "R0LGO":
                    return "gif";
                case "AAAAG":
                case "AAAAF":
                    return "mp4";
                case "UKLGR":
                    return "wav";
                case "JVBER":
                    return "pdf";
                case "AAABA":
                    return "ico";
                case "UMFYI":
                    return "rar";
                case "E1XYD":
                    return "rtf";
                case "U1PKC":
                    return "txt";
                case "MQOWM":
                case "77U/M":
                    return "srt";
                default:
                    return string.Empty;
            }
        }
        public static byte[] ToByte(this Image image, System.Drawing.Imaging.ImageFormat format = null)
        {
            using var ms = new MemoryStream();
            // A null format falls back to RawFormat, the format the image was loaded in.
            image.Save(ms, format ?? image.RawFormat);
            return ms.ToArray();
        }
    }
}
