/*
 * Four integer day counts used for agenda handling. They are non-nullable, so a missing value
 * reads as 0.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ConsultaLocModel
    {
        public int AgendaDiasLembrar { get; set; }
        public int AgendaDiasPreAgenda { get; set; }
        public int AgendaDiasTolerPre { get; set; }
        public int AgendaDiasTolerLem { get; set; }
    }
}
