/*
 * Adds the DataAgendamento, DataConfirmacao and DataReserva dates and a one-character Situacao.
 * The dates are non-nullable, so unset ones read DateTime.MinValue.
 */
namespace MelveLin.DTO.Models.ScaReservaCredito
{
    public class ScaReservaCreditoModel : ScaReservaCreditoBaseModel
    {
        public DateTime DataAgendamento { get; set; }
        public DateTime DataConfirmacao { get; set; }
        public DateTime DataReserva { get; set; }
        public char Situacao { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
