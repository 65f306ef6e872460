/*
 * Optional date range for a visit search; either bound may be null.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class BuscarVisitasClientesAgendaRequest
    {
        public DateTime? DataInicial { get; set; }
		public DateTime? DataFinal { get; set; }





    }
}
