/*
 * Pairs a permission flag for opening an order with a purchase order number.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;

namespace MelveLin.DTO.Models.Pecas
{
    public class ResultPecPreOrdemCompraModel
    {
        public bool PermissaoAbrirPedido { get; set; }
        public int NumeroOrdemCompra { get; set; }
    }
}
