/*
 * Holds two realized double values, one for billing and one for ticket, plus a total count of
 * notes.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class CalculaMetasVendedor
    {
        public double ValorRealizadoFaturamento { get; set; }
        public double ValorRealizadoTicket { get; set; }
        public int TotalNotas { get; set; }
    }
}
