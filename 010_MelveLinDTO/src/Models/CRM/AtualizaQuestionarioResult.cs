/*
 * A result row for one answered Questionario: key numbers, DataResposta and DescQuestionario.
 * DataResposta reads DateTime.MinValue if unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class AtualizaQuestionarioResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Questionario { get; set; }
        public DateTime DataResposta { get; set; }
        public string DescQuestionario { get; set; }
    }
}
