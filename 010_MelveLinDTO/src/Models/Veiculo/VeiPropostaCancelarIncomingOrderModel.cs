/*
 * Carries NumeroDn, the client's CPF and an optional Usuario code for an order cancellation.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaCancelarIncomingOrderModel
    {
        public string NumeroDn { get; set; }
        public string CpfCliente { get; set; }
        public long? Usuario { get; set; }
    }
}
