/*
 * Carries a filled-in questionnaire: the header fields give its context and respondent, and
 * ItemRespostas holds the answers, where each item may nest a justification item of its own type.
 */
using System.Collections.Generic;

namespace MelveLin.Fabrica.Hyundai.Models
{
    public class HyundaiRespostaItemModel
    {
        public int Questao { get; set; }
        public int Escolha { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Left null unless a justification answer is attached.
        /// </summary>
        public HyundaiRespostaItemModel Justificativa { get; set; }
    }

    public class HyundaiRespostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Questionario { get; set; }
        public int Cliente { get; set; }
        public int Contato { get; set; }
        public int Dispositivo { get; set; }
        public bool Respondeu { get; set; }
        public List<HyundaiRespostaItemModel> ItemRespostas { get; set; }
        public int Nota { get; set; }
        public int NroOS { get; set; }

        public HyundaiRespostaModel()
        {
            // Starts the answer list empty so items can be added straight away.
            ItemRespostas = new List<HyundaiRespostaItemModel>();
        }
    }
}
