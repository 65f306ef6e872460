/*
 * Input to store a customer for a shipment: company, dealer, long contact, customer and operation
 * location.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRemessaGravaCliCwsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int IdCliente { get; set; }
        public int IdLocalOperacao { get; set; }
    }
}
