/*
 * Extends an OrdemCompra line with R-suffixed order, quantity and item values; only OrdemCompraR
 * is nullable.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SubstituiItemPecPecaOrdemCompraModel : PecPecaOrdemCompraModel
    {
        public int? OrdemCompraR { get; set; }

        public double QuantidadeR { get; set; }

        public double QtdeInformadaR { get; set; }

        public int ItemR { get; set; }
    }
}
