/*
 * A Resposta row. Contato and Questionario are strings here, DtaResposta reads DateTime.MinValue
 * when unset, and the ints read 0.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacConsultaRespostaQuestionarioResponse
    {
        public int Cliente { get; set; }
        public string Contato { get; set; }
        public string DesMotivo { get; set; }
        public string DesQuestionario { get; set; }
        public DateTime DtaResposta { get; set; }
        public string Questionario { get; set; }
        public string Resposta { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
    }
}
