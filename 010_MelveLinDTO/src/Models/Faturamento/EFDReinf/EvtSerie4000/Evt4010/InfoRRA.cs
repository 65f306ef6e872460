/*
 * An entry of InfoPgto's InfoRRA list; QtdMesesRRA is a string too, so no count is checked here,
 * and DespProcJud is one nested object.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class InfoRRA {
        public string TpProcRRA { get; set; }
        public string NrProcRRA { get; set; }
        public string IndOrigRec { get; set; }
        public string DescRRA { get; set; }
        public string QtdMesesRRA { get; set; }
        public string CnpjOrigRecurso { get; set; }
        public DespProcJud DespProcJud { get; set; }
    }
}
