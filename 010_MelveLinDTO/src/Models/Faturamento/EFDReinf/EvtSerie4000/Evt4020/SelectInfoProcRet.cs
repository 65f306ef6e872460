/*
 * Flat form of FatEFDInfoProcRet: the same fifteen strings plus Id_InfoPgto, unlike Evt4010's
 * SelectInfoProcRet, which has its own Id_InfoProcRet. The Evt4020 SelectInfoPgto has a property
 * with the same name, Id_InfoPgto, so code can match rows of the two types by its value.
 */
using System;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    public class SelectInfoProcRet {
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

        public string Id_InfoPgto { get; set; }
    }
}
