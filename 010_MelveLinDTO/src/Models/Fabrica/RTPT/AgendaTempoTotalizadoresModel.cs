/*
 * Totals for a scheduling agenda: all time slots, reserved ones and free ones, as integers.
 */
namespace MelveLin.DTO.Models.Fabrica.RTPT
{
    public class AgendaTempoTotalizadoresModel
    {
        public int TotalTempos { get; set; }
        public int TotalTemposReservados { get; set; }
        public int TotalTemposLivres { get; set; }
    }
}
