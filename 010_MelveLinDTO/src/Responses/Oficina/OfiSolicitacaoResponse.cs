/*
 * Two string service-type codes and nothing else.
 */
namespace MelveLin.DTO.Responses.Oficina
{
    public class OfiSolicitacaoResponse
    {
        public string TipoServico { get; set; }
        public string TipoServicoOS { get; set; }
    }
}
