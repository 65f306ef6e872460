/*
 * Holds a double VlrItens total, a long Contato, the TipoTransacao string, CodCliente and
 * CaixaUsuarioRevenda as plain properties.
 */
namespace MelveLin.DTO.Models.Oficina.NfRemessaCampo
{
    public class ValidarResponseModel
    {
        public double VlrItens { get; set; }
        public long Contato { get; set; }
        public string TipoTransacao { get; set; }
        public int CodCliente { get; set; }
        public int CaixaUsuarioRevenda { get; set; }
    }
}
