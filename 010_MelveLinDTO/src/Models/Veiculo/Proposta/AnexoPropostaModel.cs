/*
 * Binds Empresa, Revenda and Proposta with the posted files as an ASP.NET Core
 * IFormFileCollection. NomeArquivo and CriarDiretorio are optional strings.
 */
using Microsoft.AspNetCore.Http;

namespace MelveLin.DTO.Models.Veiculo.Proposta
{
    public class AnexoPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public string? NomeArquivo { get; set; }
        public string? CriarDiretorio { get; set; }
        public IFormFileCollection? Arquivos { get; set; }
    }
}
