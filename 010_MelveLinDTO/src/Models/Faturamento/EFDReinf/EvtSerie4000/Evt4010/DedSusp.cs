/*
 * Groups IndTpDeducao and VlrDedSusp strings with a BenefPen list, and InfoProcRet holds a list of
 * these.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class DedSusp {
        public string IndTpDeducao { get; set; }
        public string VlrDedSusp { get; set; }
        public List<BenefPen> BenefPen { get; set; }
    }
}
