/*
 * Describes one choice of a Hyundai questionnaire question, with a type, an order value and a
 * score in Nota.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Hyundai
{
    public class HyundaiQuestionarioQuestaoEscolhaModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public int Ordem { get; set; }
        public int Nota { get; set; }
    }
}
