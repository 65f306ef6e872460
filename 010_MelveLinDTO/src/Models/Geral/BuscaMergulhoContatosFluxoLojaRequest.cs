/*
 * Request shape that nests a ResultadoFluxoLoja filter as ProcurarInfo and adds a Vendedor id and
 * two name strings.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class BuscaMergulhoContatosFluxoLojaRequest
    {
        public ResultadoFluxoLoja ProcurarInfo { get; set; }
        public int Vendedor { get; set; }
        public string Nome { get; set; }
        public string NomeCampo { get; set; }
    }
}
