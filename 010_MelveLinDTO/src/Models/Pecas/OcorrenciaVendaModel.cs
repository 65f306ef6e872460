/*
 * Holds one month of sales figures, as listed in SimularSimulacaoModel.OcorrenciaVendas: a text
 * month reference followed by five double values, from occurrences to weighted mean.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class OcorrenciaVendaModel
    {
        public string MesRef { get; set; }
        public double Ocorrencia { get; set; }
        public double DiasUteis { get; set; }
        public double TaxaEsgot { get; set; }
        public double ModeloConsumo { get; set; }
        public double MediaPond { get; set; }
    }
}
