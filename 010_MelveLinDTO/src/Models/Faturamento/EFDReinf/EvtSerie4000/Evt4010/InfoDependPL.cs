/*
 * An entry of IdeOpSaude's InfoDependPL list; it reuses InfoReemb for its InfoReembDep list and
 * keeps IdIdeOpSaude as a string.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class InfoDependPL {
        public int? IdInfoDependPl { get; set; }
        public string CpfDep { get; set; }
        public string VlrSaude { get; set; }
        public List<InfoReemb> InfoReembDep { get; set; }
        public string IdIdeOpSaude { get; set; }
    }
}
