/*
 * Extends RelatorioBeltaroAutoIntegradorRequestModel with the Usuario and the four invoice keys
 * (number, series, transaction type and counter), plus RetAutoservice text.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ReimprimeNfRequest : RelatorioBeltaroAutoIntegradorRequestModel
    {
        public int Usuario { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public string RetAutoservice { get; set; }
    }
}
