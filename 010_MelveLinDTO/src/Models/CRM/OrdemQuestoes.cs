using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The new order of a questionnaire's questions: ListaQuestao holds the question codes in
    /// the order they get, from 1.
    /// </summary>
    public class OrdemQuestoes
    {
        public int Empresa { get; set; }
        public long Questionario { get; set; }
        public List<int> ListaQuestao { get; set; } = new List<int>();
    }
}
