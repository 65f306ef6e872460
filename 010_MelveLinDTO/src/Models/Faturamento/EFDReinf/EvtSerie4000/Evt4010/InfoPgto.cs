/*
 * Central node of the Evt4010 tree, reached through IdeBenef.IdePgto and then IdePgto.InfoPgto.
 * Dates, amounts and flags are all strings here, while SelectInfoPgto keeps the NFSe dates and the
 * three Vlr fields as DateTime and decimal. Six child lists hang off it: DetDed, RendIsento,
 * InfoProcRet, InfoRRA, InfoProcJud and InfoPgtoExt, and any of them is null until assigned, since
 * nothing initialises them.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class InfoPgto {
        public string NroNFSe { get; set; }
        public string SerieNFSe { get; set; }
        public string ServicoNFSe { get; set; }
        public string DtNFSe { get; set; }
        public string DtFg { get; set; }
        public string CompFp { get; set; }
        public string IndDecTerc { get; set; }
        public string VlrRendBruto { get; set; }
        public string VlrRendTrib { get; set; }
        public string VlrIR { get; set; }
        public string IndRRA { get; set; }
        public string IndFciScp { get; set; }
        public string NrInscFciScp { get; set; }
        public string PercScp { get; set; }
        public string IndJud { get; set; }
        public string PaisResidExt { get; set; }
        public List<DetDed> DetDed { get; set; }
        public List<RendIsento> RendIsento { get; set; }
        public List<InfoProcRet> InfoProcRet { get; set; }
        public List<InfoRRA> InfoRRA { get; set; }
        public List<InfoProcJud> InfoProcJud { get; set; }
        public List<InfoPgtoExt> InfoPgtoExt { get; set; }
        /// <summary>
        /// These are the same three names as on FatEFDEvtPgtoCredPFModel, held again at this level.
        /// </summary>
        public string TpInscEstab { get; set; }
        public string NrInscEstab { get; set; }
        public string NmRazaoEstab { get; set; }
        public string OrigemInfo { get; set; }
    }
}
