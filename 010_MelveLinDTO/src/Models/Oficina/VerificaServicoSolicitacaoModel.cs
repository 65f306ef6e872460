/*
 * Pairs an integer service id with a service text string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class VerificaServicoSolicitacaoModel
    {
        public int IdServico { get; set; }
        public string Servico { get; set; }
    }
}
