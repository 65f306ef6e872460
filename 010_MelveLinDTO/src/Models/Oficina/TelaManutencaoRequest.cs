/*
 * Combines an ItemOS object and a FiltroOS object into a single request.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class TelaManutencaoRequest
    {
        public OfiOrdemServicoItemResponse ItemOS { get; set; }
        public OfiOrdemServicoRequest FiltroOS { get; set; }
    }
}
