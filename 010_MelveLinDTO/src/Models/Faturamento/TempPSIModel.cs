/*
 * One interview answer row: NroEntrevista, Questao, Nota and texts, plus an integer Percentual and
 * a double Resultado.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class TempPSIModel
    {
        public int NroEntrevista { get; set; }
        public string DesEscolha { get; set; }
        public int Questao { get; set; }
        public int Nota { get; set; }
        public string DesQuestao { get; set; }
        public int Percentual { get; set; }
        public double Resultado { get; set; }
    }
}
