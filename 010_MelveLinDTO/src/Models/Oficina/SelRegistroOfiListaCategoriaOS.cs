/*
 * Pairs one service-order item with an optional brand and an optional selection string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroOfiListaCategoriaOS
    {
        public OfiOrdemServicoItemResponse ItemOs { get; set; }
        public string? Marca { get; set; }
        public string? Selecionados { get; set; }
    }
}
