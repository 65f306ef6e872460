/*
 * Returns the number, series, transaction type and entry/exit date of an adjustment or reversal
 * invoice to import.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ObterImportaNotaAjusteEstornoResponseModel
    {
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public DateTime DtaEntradaSaida { get; set; }
    }
}
