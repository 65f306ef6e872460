using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// A question of a questionnaire template with its choices; QuestaoChave "S" marks the key
    /// question.
    /// </summary>
    public class QuestaoEscolha
    {
        public CacQuestao Questao { get; set; }
        public List<CacEscolha> Escolhas { get; set; } = new List<CacEscolha>();
        public string QuestaoChave { get; set; }
    }
}
