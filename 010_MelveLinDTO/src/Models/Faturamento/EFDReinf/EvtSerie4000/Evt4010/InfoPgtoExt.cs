/*
 * An entry of InfoPgto's InfoPgtoExt list, with three strings and an EndExt list;
 * FatEFDInfoPgtoExt adds RelFontPg.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class InfoPgtoExt {
        public String IndNIF { get; set; }
        public String NIFBenef { get; set; }
        public String FrmTribut { get; set; }
        public List<EndExt> EndExt { get; set; }
    }
}
