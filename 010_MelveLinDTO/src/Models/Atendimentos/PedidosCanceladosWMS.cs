/*
 * Wraps a single PedidosCancelados string and has no other members.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class PedidosCanceladosWMS
    {
        public string PedidosCancelados { get; set; }
    }
}
