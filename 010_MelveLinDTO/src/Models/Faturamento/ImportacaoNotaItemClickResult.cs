/*
 * Holds seven nullable Nfe fields, five strings and two dates (NfeDataDi and NfeDataDesembaraco).
 * ImportacaoNotaItemClickRequest derives from this class and so carries all of them.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ImportacaoNotaItemClickResult 
    {
        public string? NfeNumeroDi { get; set; }
        public string? NfeCodExportador { get; set; }
        public DateTime? NfeDataDi { get; set; }
        public string? NfeUfDesembaraco { get; set; }
        public string? NfeLocalDesembaraco { get; set; }
        public DateTime? NfeDataDesembaraco { get; set; }
        public string? NfeCoditemFabricante { get; set; }

    }
}
