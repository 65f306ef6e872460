/*
 * Input carrying an order's Empresa, Revenda and Pedido keys plus PerguntaPrevisaoEntrega, which
 * has no attribute and may arrive null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class AtualizaPrevisaoEntregaRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public string Pedido { get; set; }

        public string PerguntaPrevisaoEntrega { get; set; }
    }
}
