/*
 * Input for changing one item of an order, found by ItemEstoque within the order's keys.
 * QtdePedida and PrecoUnitario carry no attributes and stay 0 when omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class AlteraPecaPedidoRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public string Pedido { get; set; }

        [Required]
        public int Usuario { get; set; }

        [Required]
        public int ItemEstoque { get; set; }

        public bool AbaIncluirItemPedidoFechado { get; set; }

        public int QtdePedida { get; set; }

        public decimal PrecoUnitario { get; set; }
    }
}
