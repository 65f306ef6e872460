/*
 * Extends the simulation result with the inputs and outputs of the frequency model: twelve monthly
 * values, three scores, two integer counts, nullable ABC and XYZ classes, ideal turnover and two
 * deadlines. The month and score fields mirror SimulacaoModeloFrequenciaRequest, and the last five
 * mirror SimulacaoModeloFrequenciaModel, so values pass between them by property name.
 */
using System.Linq.Expressions;

namespace MelveLin.DTO.Models.Pecas
{
    public class DetalhesSimulacaoModel : SimularSimulacaoModel
    {
        public int Mes01 { get; set; }
        public int Mes02 { get; set; }
        public int Mes03 { get; set; }
        public int Mes04 { get; set; }
        public int Mes05 { get; set; }
        public int Mes06 { get; set; }
        public int Mes07 { get; set; }
        public int Mes08 { get; set; }
        public int Mes09 { get; set; }
        public int Mes10 { get; set; }
        public int Mes11 { get; set; }
        public int Mes12 { get; set; }
        public int ValPontuacaoA { get; set; }
        public int ValPontuacaoB { get; set; }
        public int ValPontuacaoC { get; set; }
        public int Entre0e1 { get; set; }
        public int MaiorQue1 { get; set; }
        public char? ClassAbc { get; set; }
        public char? ClassXyz { get; set; }
        public double GiroIdeal { get; set; }
        public int PrazoRes { get; set; }
        public int PrazoEnt { get; set; }
    }
}
