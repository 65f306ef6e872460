/*
 * Carries a Cliente id and the PerguntaRealizarAnonimizacao text for it.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PerguntaRealizarAnonimizacaoRequest
    {
        public string PerguntaRealizarAnonimizacao { get; set; }
        public int Cliente { get; set; }
    }
}
