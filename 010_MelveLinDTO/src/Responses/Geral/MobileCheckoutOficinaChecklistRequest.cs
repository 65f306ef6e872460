/*
 * Keys for a checklist query: company and dealer, with optional checkout, check-in and service
 * order numbers.
 */
namespace MelveLin.DTO.Responses.Geral
{
    public class MobileCheckoutOficinaChecklistRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long? NroCheckout { get; set; }
        public long? NroCheckin { get; set; }
        public int? NroOs { get; set; }
    }
}
