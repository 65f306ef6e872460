namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Booking data of a workshop visit (OFI_ATENDIMENTO): booked date, booking state and the
    /// reason the booking was cancelled, if it was.
    /// </summary>
    public class DadosAuxiliaresOfiAtendimento
    {
        public DateTime? DtaAgendamento { get; set; }
        public char? SituacaoAgendamento { get; set; }
        public int? MotivoCancelamentoAgenda { get; set; }
    }

    /// <summary>
    /// Dates of a workshop visit (OFI_ATENDIMENTO): delivery, expected delivery and the start of
    /// the service; null when not filled.
    /// </summary>
    public class RetornaDadosEspecificos
    {
        public DateTime? DtaEntrega { get; set; }
        public DateTime? DtaPrevista { get; set; }
        public DateTime? DtaInicioAtendimento { get; set; }
    }
}
