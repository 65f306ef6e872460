using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A purchase order whole: its header (PEC_ORDEM_COMPRA) and its part lines
    /// (PEC_PECA_ORDEM_COMPRA).
    /// </summary>
    public class PecOrdemCompra
    {
        public PecOrdemCompraModel OrdemCompra { get; set; }
        public List<PecPecaOrdemCompraModel> PecaOrdemCompra { get; set; }
    }
}
