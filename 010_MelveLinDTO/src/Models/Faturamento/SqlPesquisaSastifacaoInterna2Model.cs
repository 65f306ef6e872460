/*
 * One answer row: Psi and Resposta ids, a Nota, and the question and choice texts.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SqlPesquisaSastifacaoInterna2Model
    {
        public string DesEscolha { get; set; }
        public string DesQuestao { get; set; }
        public int Nota { get; set; }
        public int Psi { get; set; }
        public int Resposta { get; set; }
    }
}
