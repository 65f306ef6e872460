/*
 * Screen setup returned when a service visit starts: one visibility flag, alert texts and their
 * title.
 */
namespace MelveLin.DTO.Responses.Faturamento
{
    public class InicializaAtendimentoOfiModel
    {
        public bool ChkExternoVisible { get; set; }
        public List<string> Alertas { get; set; }
        public string TituloAlertas { get; set; }
    }
}
