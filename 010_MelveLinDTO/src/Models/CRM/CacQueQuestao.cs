/*
 * Holds Empresa, Questionario and Questao with OrdemQuestao and three string flags; Grupo is the
 * only nullable member.
 */
namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The link of a question to a questionnaire (CAC_QUE_QUESTAO), in OrdemQuestao order.
    /// </summary>
    public class CacQueQuestao
    {
        public int Empresa { get; set; }
        public long Questionario { get; set; }
        public long Questao { get; set; }
        public int OrdemQuestao { get; set; }
        public string GeraGrafico { get; set; }
        public int? Grupo { get; set; }
        public string GeraGraficoVendedor { get; set; }
        public string QuestaoChave { get; set; }

        /// <summary>
        /// Declaring the full constructor removes the implicit parameterless one, so this line
        /// keeps new CacQueQuestao() and object initializers working.
        /// </summary>
        public CacQueQuestao() { }

        /// <summary>
        /// Copies its eight arguments into the matching properties unchanged; questionario and
        /// questao are both long, so swapping them still compiles and a caller must keep
        /// questionario first.
        /// </summary>
        public CacQueQuestao(int empresa, long questionario, long questao, int ordemQuestao, string geraGrafico, int? grupo, string geraGraficoVendedor, string questaoChave)
        {
            Empresa = empresa;
            Questionario = questionario;
            Questao = questao;
            OrdemQuestao = ordemQuestao;
            GeraGrafico = geraGrafico;
            Grupo = grupo;
            GeraGraficoVendedor = geraGraficoVendedor;
            QuestaoChave = questaoChave;
        }
    }
}
