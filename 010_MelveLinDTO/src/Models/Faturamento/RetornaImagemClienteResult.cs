/*
 * Returns only NomeArquivo, the same field that VisualizaImagemClienteRequest sends.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RetornaImagemClienteResult
    {
        public string NomeArquivo { get; set; }
    }
}
