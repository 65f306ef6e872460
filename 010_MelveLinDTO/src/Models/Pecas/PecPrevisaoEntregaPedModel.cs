/*
 * Carries an order's key and a delivery forecast in days; only empresa is marked Required, which
 * an int always satisfies.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPrevisaoEntregaPedModel
    {
        [Required]
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int codigo { get; set; }
        public char tipoPedido { get; set; }
        public int categoria { get; set; }
        public int nrDiasPrevisaoEntrega { get; set; }
    }
}
