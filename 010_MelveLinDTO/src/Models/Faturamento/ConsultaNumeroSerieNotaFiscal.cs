/*
 * Pairs a non-nullable invoice number with its series.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaNumeroSerieNotaFiscal
    {
        public long NumeroNotaFiscal { get; set; }
        public string  SerieNotaFiscal { get; set; }
    }
}
