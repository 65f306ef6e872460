/*
 * Matches Evt4010's InfoPgtoExt but adds RelFontPg and spells NifBenef with different casing; each
 * entry holds a FatEFDEndExt list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    public class FatEFDInfoPgtoExt {
        public string IndNIF { get; set; }
        public string NifBenef { get; set; }
        public string RelFontPg { get; set; }
        public string FrmTribut { get; set; }
        public List<FatEFDEndExt> EndExt { get; set; }
    }
}
