/*
 * A file payload of bytes, a name and a content type, typed as an ActionResult so an action can
 * return it. The content type defaults to "application/pdf" through both the initializer and the
 * constructor.
 */
using Microsoft.AspNetCore.Mvc;
namespace MelveLin.DTO.Responses.Geral
{
    public class FileResponse : ActionResult
    {
        public string TipoArquivo { get; set; } = "application/pdf";
        public FileResponse(byte[] Arquivo, string NomeArquivo, string TipoArquivo = "application/pdf")
        {
            this.Arquivo = Arquivo;
            this.NomeArquivo = NomeArquivo;
            this.TipoArquivo = TipoArquivo;
        }
        public FileResponse() { }
        public byte[] Arquivo { get; set; }
        public string NomeArquivo { get; set; }
    }
}
