/*
 * Holds two strings and an IdeAdv list, and is nested as a single object inside both InfoProcJud
 * and InfoRRA.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class DespProcJud {
        public string VlrDespCustas { get; set; }
        public string VlrDespAdvogados { get; set; }
        public List<IdeAdv> IdeAdv { get; set; }
    }
}
