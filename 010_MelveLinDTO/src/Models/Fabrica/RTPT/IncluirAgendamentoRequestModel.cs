/*
 * Request to create an appointment. It holds company, dealer and user, vehicle plate, model,
 * chassis and years, the customer, the appointment date and time, and a proceed flag kept as a
 * string.
 */
namespace MelveLin.DTO.Models.Fabrica.RTPT
{
    public class IncluirAgendamentoRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public string Placa { get; set; }
        public string AgendamentoProsseguir { get; set; }
        public string Modelo { get; set; }
        public int Cliente { get; set; }
        /// <summary>
        /// DtaAgendamento is non-nullable and reads as DateTime.MinValue if not sent.
        /// </summary>
        public DateTime DtaAgendamento { get; set; }
        public string Chassi { get; set; }
        public int AnoModelo { get; set; }
        public int AnoFabricacao { get; set; }
    }
}
