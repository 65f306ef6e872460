/*
 * Groups company, contact and order identifiers with two flags; Contato is a long unlike the int
 * keys, and both bools default to false.
 */
namespace MelveLin.DTO.Requests.Ecommerce
{
    public class ContatoIntegracaoEcommerceRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string TipoTransacao { get; set; }
        public bool ComprometeItem { get; set; }
        public bool PedidoCompleto { get; set; }
        public int Usuario { get; set; }
        public string PedidoEcommerce { get; set; }
    }
}
