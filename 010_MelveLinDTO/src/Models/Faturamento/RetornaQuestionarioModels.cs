/*
 * Pairs a questionario number with its descricaoQuestionario text.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RetornaQuestionarioModels
    {
        public int questionario { get; set; }
        public string descricaoQuestionario { get; set; }
    }
}
