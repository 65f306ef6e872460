/*
 * Pairs an activity code with its description; the only constructor requires both values.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class Atividade
    {
        public Atividade(string CodAtividade, string DesAtividade)
        {
            this.CodAtividade = CodAtividade;
            this.DesAtividade = DesAtividade;
        }

        public string CodAtividade { get; set; }
        public string DesAtividade { get; set; }
    }
}
