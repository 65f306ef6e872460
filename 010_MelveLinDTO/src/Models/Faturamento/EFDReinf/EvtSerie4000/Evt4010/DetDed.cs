/*
 * Holds five string fields and a BenefPen list, and InfoPgto holds a list of these; SelectDetDed
 * carries the same five strings flat, with Id_DetDed in place of the list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class DetDed {
        public string IndTpDeducao { get; set; }
        public string VlrDeducao { get; set; }
        public string InfoEntid { get; set; }
        public string NrInscPrevComp { get; set; }
        public string VlrPatrocFunp { get; set; }
        public List<BenefPen> BenefPen { get; set; }
    }
}
