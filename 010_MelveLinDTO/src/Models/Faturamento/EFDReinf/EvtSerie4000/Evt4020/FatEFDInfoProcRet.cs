/*
 * Entries of FatEFDInfoPgto's InfoProcRet list: three strings, then four groups of three suffixed
 * IR, CSLL, Cofins and PP, every value a string. SelectInfoProcRet in Evt4020 carries the same
 * fifteen properties plus Id_InfoPgto.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    public class FatEFDInfoProcRet {
        public string TpProcRet { get; set; }
        public string NrProcRet { get; set; }
        public string CodSusp { get; set; }
        public String VlrBaseSuspIR { get; set; }
        public String VlrNIR { get; set; }
        public String VlrDepIR { get; set; }
        public String VlrBaseSuspCSLL { get; set; }
        public String VlrNCSLL { get; set; }
        public String VlrDepCSLL { get; set; }
        public String VlrBaseSuspCofins { get; set; }
        public String VlrNCofins { get; set; }
        public String VlrDepCofins { get; set; }
        public String VlrBaseSuspPP { get; set; }
        public String VlrNPP { get; set; }
        public String VlrDepPP { get; set; }
    }
}
