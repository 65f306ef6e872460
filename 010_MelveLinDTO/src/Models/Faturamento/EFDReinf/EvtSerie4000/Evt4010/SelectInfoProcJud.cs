/*
 * A flat InfoProcJud: its four strings and Id_InfoProcJud, plus DespProcJud's two strings moved up
 * to this level, with no IdeAdv list.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class SelectInfoProcJud {
        public string NrProc { get; set; }
        public string IndOrigRec { get; set; }
        public string CnpjOrigRecurso { get; set; }
        public string Descr { get; set; }
        public string Id_InfoProcJud { get; set; }

        public string VlrDespCustas { get; set; }

        public string VlrDespAdvogados { get; set; }
    }
}
