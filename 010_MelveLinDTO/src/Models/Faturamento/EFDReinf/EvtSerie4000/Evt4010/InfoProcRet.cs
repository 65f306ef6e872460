/*
 * An entry of InfoPgto's InfoProcRet list: eight strings and a DedSusp list, where String and
 * string name the same type. SelectInfoProcRet holds the eight strings flat, with Id_InfoProcRet
 * instead of the list.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class InfoProcRet {
        public string TpProcRet { get; set; }
        public string NrProcRet { get; set; }
        public string CodSusp { get; set; }
        public String VlrNRetido { get; set; }
        public String VlrDepJud { get; set; }
        public String VlrCmpAnoCal { get; set; }
        public String VlrCmpAnoAnt { get; set; }
        public String VlrRendSusp { get; set; }
        public List<DedSusp> DedSusp { get; set; }
    }
}
