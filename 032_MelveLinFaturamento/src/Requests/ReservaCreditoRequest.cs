/*
 * Holds the company, reseller and client codes for a credit reservation.
 */
namespace MelveLin.Faturamento.Requests
{
    public class ReservaCreditoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
    }
}
