/*
 * Carries a fetched file in memory as raw bytes, with its MIME type and name.
 */
namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class ObterArquivoClaraResponse
    {
        public byte[] FileContent { get; set; }
        public string MimeType { get; set; }
        public string FileName { get; set; }

    }
}
