/*
 * Names a DANFE file to view for the given Empresa and Revenda.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class VisualizaArquivoDanfeRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeArquivoDanfe { get; set; }
    }
}
