/*
 * Holds one questionnaire question and its choices; Justificativa is another question of the same
 * type, so questions can nest.
 */
using MelveLin.DTO.Models.Fabrica.Hyundai;
using System.Collections.Generic;

namespace MelveLin.Fabrica.Hyundai.Models
{
    public class HyundaiQuestionarioQuestaoModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public int Ordem { get; set; }
        public string Chave { get; set; }
        public HyundaiQuestionarioQuestaoModel Justificativa { get; set; }
        public List<HyundaiQuestionarioQuestaoEscolhaModel> Escolha { get; set; }

        public HyundaiQuestionarioQuestaoModel()
        {
            // Starts Escolha empty, so adding choices needs no null check.
            Escolha = new List<HyundaiQuestionarioQuestaoEscolhaModel>();
        }
    }
}
