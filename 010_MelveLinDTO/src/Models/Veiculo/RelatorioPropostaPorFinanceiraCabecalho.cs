/*
 * Carries a single NomeFantasia string for a report header.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RelatorioPropostaPorFinanceiraCabecalho
    {
        public string NomeFantasia { get; set; }
    }
}
