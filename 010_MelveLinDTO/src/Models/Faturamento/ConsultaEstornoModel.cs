/*
 * Identifies a reversed note by number, series and transaction type, along with its entry or exit
 * date.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaEstornoModel
    {
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public DateTime DtaEntradaSaida { get; set; }
    }
}
