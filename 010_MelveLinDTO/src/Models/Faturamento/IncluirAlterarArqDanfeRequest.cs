/*
 * Upload request for a DANFE file. The IFormFile is bound from multipart form data alongside the
 * note keys, and the response returns a message and the file name.
 */
using Microsoft.AspNetCore.Http;

namespace MelveLin.DTO.Models.Faturamento
{
    public class IncluirAlterarArqDanfeRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public int? Cliente { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int Contador { get; set; }
        public IFormFile File { get; set; }
    }

    public class IncluirAlterarArqDanfeResponseModel
    {
        public string Message { get; set; }
        public string NomeArquivo { get; set; }
    }
}
