/*
 * Carries the invoice XML as raw bytes along with a file name.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class ResponseXMLNotaFiscalModel
    {
        public byte[] XMLNotaFiscal { get; set; }
        public string NomeDoArquivo { get; set; }
    }
}
