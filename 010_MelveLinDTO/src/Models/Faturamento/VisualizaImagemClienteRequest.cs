/*
 * Carries NomeArquivo scoped by Empresa and Revenda; RetornaImagemClienteResult returns the same
 * field.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class VisualizaImagemClienteRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeArquivo { get; set; }
    }
}
