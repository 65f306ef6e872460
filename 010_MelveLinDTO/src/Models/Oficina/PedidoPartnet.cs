/*
 * Request key for a Partnet order: company, Revenda, contact and stock item.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class PedidoPartnet
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int ItemEstoque { get; set; }
    }
}
