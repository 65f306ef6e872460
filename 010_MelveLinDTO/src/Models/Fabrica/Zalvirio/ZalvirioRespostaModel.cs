/*
 * Carries one questionnaire answer set for an NroOS, with Empresa, Revenda, Contato, Cliente,
 * Questionario, score, answered flag, per-item answers and Dispositivo.
 */
namespace MelveLin.DTO.Models.Fabrica.Zalvirio
{
    public class ZalvirioRespostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Cliente { get; set; }
        public int NroOS { get; set; }
        public int Questionario { get; set; }
        public int Nota { get; set; }
        public bool Respondeu { get; set; }
        /// <summary>
        /// ItemRespostas has no initializer and stays null until assigned.
        /// </summary>
        public List<ZalvirioRespostaItemModel> ItemRespostas { get; set; }
        public int Dispositivo { get; set; }
    }
}
