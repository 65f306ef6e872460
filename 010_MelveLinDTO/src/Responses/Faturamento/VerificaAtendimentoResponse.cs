/*
 * Outcome of a service visit check: an Ok flag and message, alert texts with title, and whether to
 * open chassis-number change.
 */
namespace MelveLin.DTO.Responses.Faturamento
{
    public class VerificaAtendimentoResponse
    {
        public string Message { get; set; }
        public bool OpenFrameTrocaNroChassi { get; set; }
        public List<string> Alertas { get; set; }
        public string TituloAlertas { get; set; }
        public bool Ok { get; set; }
    }
}
