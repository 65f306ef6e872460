/*
 * An entry of InfoPgto's InfoProcJud list: four strings plus one DespProcJud object, which is null
 * until assigned.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class InfoProcJud {
        public string NrProc { get; set; }
        public string IndOrigRec { get; set; }
        public string CnpjOrigRecurso { get; set; }
        public string Descr { get; set; }
        public DespProcJud DespProcJud { get; set; }
    }
}
