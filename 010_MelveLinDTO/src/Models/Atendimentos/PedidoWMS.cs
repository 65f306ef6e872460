/*
 * Wraps a single Romaneio string and has no other members.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class PedidoWMS
    {
        public string Romaneio { get; set; }
    }
}
