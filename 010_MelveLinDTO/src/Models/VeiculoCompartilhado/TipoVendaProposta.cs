/*
 * Two strings, TipoVenda and DesTipoVenda, for a proposal's sale type.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class TipoVendaProposta
    {
        public string TipoVenda { get; set; }
        public string DesTipoVenda { get; set; }
    }
}
