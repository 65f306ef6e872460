/*
 * Request for the OAP consultant agenda: a year, a starting day, the Empresa/Revenda pair and
 * twelve month flags.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AgendaConsultorOapRequest
    {
        /// <summary>
        /// Initialized to an instance with every flag false, so Meses is not null after
        /// construction unless a caller or deserializer sets it to null.
        /// </summary>
        public AgendaConsultorOapRequestMeses Meses { get; set; } = new AgendaConsultorOapRequestMeses();
        /// <summary>
        /// DiaInicial and Ano are plain ints with no range check here, so a day outside 1 to 31 or
        /// an impossible year is not rejected by this class.
        /// </summary>
        public int DiaInicial { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Ano { get; set; }
    }

    /// <summary>
    /// The months chosen on the OAP consultant agenda: only appointments of a chosen month are listed.
    /// </summary>
    public class AgendaConsultorOapRequestMeses
    {
        public bool Janeiro { get; set; }
        public bool Fevereiro { get; set; }
        public bool Marco { get; set; }
        public bool Abril { get; set; }
        public bool Maio { get; set; }
        public bool Junho { get; set; }
        public bool Julho { get; set; }
        public bool Agosto { get; set; }
        public bool Setembro { get; set; }
        public bool Outubro { get; set; }
        public bool Novembro { get; set; }
        public bool Dezembro { get; set; }
    }
}
