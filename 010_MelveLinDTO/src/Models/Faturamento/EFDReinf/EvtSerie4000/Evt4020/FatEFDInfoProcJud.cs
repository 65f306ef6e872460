/*
 * Like InfoProcJud, but its text field is named Desc rather than Descr, and it nests
 * FatEFDDespProcJud.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    public class FatEFDInfoProcJud {
        public string NrProc { get; set; }
        public string IndOrigRec { get; set; }
        public string CnpjOrigRecurso { get; set; }
        public string Desc { get; set; }
        public FatEFDDespProcJud DespProcJud { get; set; }
    }
}
