/*
 * Empresa, Revenda, Chassi, NomeArquivo and CriarDiretorio travel alongside the uploaded files in
 * Arquivos, which ASP.NET Core binds from a multipart form.
 */
using Microsoft.AspNetCore.Http;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiVeiculoAnexoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
        public string NomeArquivo { get; set; }
        public string CriarDiretorio { get; set; }
        public IFormFileCollection Arquivos { get; set; }
    }
}
