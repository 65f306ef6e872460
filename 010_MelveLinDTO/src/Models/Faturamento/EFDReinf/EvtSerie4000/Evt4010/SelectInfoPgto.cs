/*
 * Flat counterpart of InfoPgto with no child lists: DtNFSe and DtFg are DateTime, the three Vlr
 * fields are decimal, and the rest stay strings. It adds Id_InfoPgto, Tributo and NfPreparada,
 * which InfoPgto lacks. As non-nullable value types, the dates default to DateTime.MinValue and
 * the decimals to 0 when they are not set.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class SelectInfoPgto {
        public string TpInscEstab { get; set; }
        public string NrInscEstab { get; set; }
        public string NmRazaoEstab { get; set; }
        public string NroNFSe { get; set; }
        public string SerieNFSe { get; set; }
        public string ServicoNFSe { get; set; }
        public DateTime DtNFSe { get; set; }
        public DateTime DtFg { get; set; }
        public string CompFp { get; set; }
        public string IndDecTerc { get; set; }
        public decimal VlrRendBruto { get; set; }
        public decimal VlrRendTrib { get; set; }
        public decimal VlrIR { get; set; }
        public string IndRRA { get; set; }
        public string IndFciScp { get; set; }
        public string NrInscFciScp { get; set; }
        public string PercScp { get; set; }
        public string IndJud { get; set; }
        public string PaisResidExt { get; set; }
        public string Id_InfoPgto { get; set; }

        public string OrigemInfo { get; set; }

        public string Tributo { get; set; }

        public string NfPreparada { get; set; }

        /// <summary>
        /// Only five fields are printed. DtFg uses the current culture's default date and time
        /// format, and null strings appear as empty text.
        /// </summary>
        public override string ToString() {
            return $"NroNfse = {NroNFSe}, SerieNfse = {SerieNFSe}, DtFG = {DtFg}, ValorBruto = {VlrRendBruto}, Id_InfoPgto = {Id_InfoPgto}";
        }
    }
}
