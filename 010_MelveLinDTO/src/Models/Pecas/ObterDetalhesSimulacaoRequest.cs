/*
 * Requests simulation details for one stock item of a company and revenda, along with the details
 * currently held.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ObterDetalhesSimulacaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
        public DetalhesSimulacaoModel InfoAtual { get; set; }

    }
}
