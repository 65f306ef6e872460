/*
 * The Evt4020 twin of DespProcJud, with the same two strings and a FatEFDIdeAdv list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    public class FatEFDDespProcJud {
        public string VlrDespCustas { get; set; }
        public string VlrDespAdvogados { get; set; }
        public List<FatEFDIdeAdv> IdeAdv { get; set; }

    }
}
