/*
 * Input for adding pieces to an order in one call: the order keys plus a list of PecaPedido
 * entries, which carries no attribute and may be null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class IncluirPecaPedidoRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public string Pedido { get; set; }
        [Required]
        public int Usuario { get; set; }
        public List<PecaPedido> ListaPecas { get; set; }
    }
}
