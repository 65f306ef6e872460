/*
 * Groups four pairs of integer counters, Dia and Mes, under four named categories. It also defines
 * a separate row type holding a period string and a count, which nothing in this file links to the
 * main response.
 */
namespace MelveLin.DTO.Responses.FluxoOficina.Agendamento
{

    public class AgendaOperadorResponseResultado
    {
        public int Dia { get; set; }
        public int Mes { get; set; }
    }

    public class AgendaOperadorResponseLinha
    {
        public string Periodo { get; set; }
        public int Agendamentos { get; set; }
    }

    public class AgendaOperadorResponse
    {
        public AgendaOperadorResponseResultado Ativo { get; set; }
        public AgendaOperadorResponseResultado Receptivo { get; set; }
        public AgendaOperadorResponseResultado Comparecidos { get; set; }
        public AgendaOperadorResponseResultado NaoComparecidos { get; set; }
             

        /// <summary>
        /// Creating all four children up front means each starts with Dia and Mes at zero instead
        /// of null. Callers can then assign counters directly without a null check.
        /// </summary>
        public AgendaOperadorResponse()
        {
            Ativo = new AgendaOperadorResponseResultado();
            Receptivo = new AgendaOperadorResponseResultado();
            Comparecidos = new AgendaOperadorResponseResultado();
            NaoComparecidos = new AgendaOperadorResponseResultado();
        }
    }

}
