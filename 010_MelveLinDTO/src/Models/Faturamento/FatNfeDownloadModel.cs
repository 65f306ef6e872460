/*
 * Holds one electronic invoice entry: issuer identity, document number, series, amount and status,
 * plus Nsu, Cstat and XMotivo. No validation attributes apply, and every member except Empresa and
 * Revenda is nullable or a string.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatNfeDownloadModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string ChaveNfe { get; set; }
        public long? NumeroDocumento { get; set; }
        public string SerieDocumento { get; set; }
        public decimal? ValDocumento { get; set; }
        public DateTime? DtEmissao { get; set; }
        public char? StatusDocto { get; set; }
        public string CnpjEmitente { get; set; }
        public string IeEmitente { get; set; }
        public string RazaoSocial { get; set; }
        public char? NfeDownload { get; set; }
        public long? Nsu { get; set; }
        public int? Cstat { get; set; }
        public string XMotivo { get; set; }
    }
}
