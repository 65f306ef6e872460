/*
 * A question node with its list of choices and an optional nested justification question of the
 * same type.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.CRM
{
    public class CacQuestaoModels
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public int Ordem { get; set; }
        public string Chave { get; set; }
        public List<CacEscolhaModel> Escolhas { get; set; }
        public CacQuestaoModels Justificativa { get; set; }
        /// <summary>
        /// Escolhas starts as an empty list, so it is never null after construction, while
        /// Justificativa stays null.
        /// </summary>
        public CacQuestaoModels()
        {
            Escolhas = new List<CacEscolhaModel>();
        }
    }
}
