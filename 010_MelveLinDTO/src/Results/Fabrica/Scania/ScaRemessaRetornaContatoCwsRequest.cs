/*
 * Input to fetch a shipment's contact: company, dealer, operation location and customer.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRemessaRetornaContatoCwsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int IdLocalOperacao { get; set; }
        public int IdCliente { get; set; }
    }
}
