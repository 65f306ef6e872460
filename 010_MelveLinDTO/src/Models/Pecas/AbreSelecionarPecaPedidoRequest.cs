/*
 * Input for opening piece selection on an order. Empresa, Revenda, Pedido and Usuario are marked
 * required, and AbaIncluirItemPedidoFechado is false when omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class AbreSelecionarPecaPedidoRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public string Pedido { get; set; }

        [Required]
        public int Usuario { get; set; }

        public bool AbaIncluirItemPedidoFechado { get; set; }
    }
}
