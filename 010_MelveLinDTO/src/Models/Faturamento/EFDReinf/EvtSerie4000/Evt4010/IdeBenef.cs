/*
 * Top of the list tree held by FatEFDEvtPgtoCredPFModel.IdeBenef, with CPFBenef and NmBenef
 * strings, the same names as on that model, plus IdeDep, IdePgto and IdeOpSaude lists.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class IdeBenef {
        public string CPFBenef { get; set; }
        public string NmBenef { get; set; }
        public List<IdeDep> IdeDep { get; set; }
        public List<IdePgto> IdePgto { get; set; }
        public List<IdeOpSaude> IdeOpSaude { get; set; }
    }
}
