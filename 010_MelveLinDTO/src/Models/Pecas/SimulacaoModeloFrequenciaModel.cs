/*
 * Holds the frequency model output: nullable ABC and XYZ classes, ideal turnover and two
 * deadlines.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SimulacaoModeloFrequenciaModel
    {
        public char? ClassAbc { get; set; }
		public char? ClassXyz { get; set; }
		public double GiroIdeal { get; set; }
		public int PrazoRes { get; set; }
		public int PrazoEnt { get; set; }
	}
}
