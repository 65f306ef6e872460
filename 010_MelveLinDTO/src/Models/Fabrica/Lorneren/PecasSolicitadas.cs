/*
 * Describes one requested part: a stock item with a float quantity and a float unit value.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class PecasSolicitadas
    {
        public int ItemEstoque { get; set; }
        public float Quantidade { get; set; }
        public float ValorUnitario { get; set; }
    }
}
