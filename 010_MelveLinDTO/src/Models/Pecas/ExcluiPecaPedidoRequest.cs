/*
 * Input for removing one ItemEstoque from an order. It has the fields of the change request
 * without QtdePedida and PrecoUnitario.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ExcluiPecaPedidoRequest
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
    }
}
