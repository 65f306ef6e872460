/*
 * Reader divergence status: message, count number, and whether to offer printing the divergences.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecStatusDivergenciaContagemLeitorResult
    {
        public string Mensagem { get; set; }
        public bool QuestionaImprimeDivergencias { get; set; }
        public int Contagem { get; set; }
    }
}
