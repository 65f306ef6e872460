/*
 * Carries Empresa, Revenda, Usuario, a long Contato and Chassi for recording a recall, plus an
 * optional char CkbDesabilitaMsg that stays null when unset.
 */
namespace MelveLin.DTO.Requests.FluxoOficina.Agendamento
{
    public class GravaRecallRequest
    {
        public int   Empresa        { get; set; }
        public int   Revenda        { get; set; }
        public int   Usuario        { get; set; }
        public long  Contato        { get; set; }
        public string Chassi        { get; set; }
        public char? CkbDesabilitaMsg { get; set; }
    }
}
