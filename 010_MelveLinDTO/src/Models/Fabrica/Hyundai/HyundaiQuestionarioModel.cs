/*
 * Holds a Hyundai questionnaire for one client, contact and service order in a company and
 * dealership. Its questions are CacQuestaoModels from the CRM models.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class HyundaiQuestionarioModel
    {
        public HyundaiQuestionarioModel()
        {
            // Questoes starts as an empty list, so callers can add questions without a null check.
            // The public setter can still replace it with null.
            Questoes = new List<CacQuestaoModels>();
        }

        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public int Contato { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOS { get; set; }

        public List<CacQuestaoModels> Questoes { get; set; }
    }
}
