/*
 * A flat InfoRRA: its six strings plus Id_InfoRRA, with DespProcJud's VlrDespCustas and
 * VlrDespAdvogados moved up beside them and no IdeAdv list.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class SelectInfoRRA {
        public string TpProcRRA { get; set; }
        public string NrProcRRA { get; set; }
        public string IndOrigRec { get; set; }
        public string DescRRA { get; set; }
        public string QtdMesesRRA { get; set; }
        public string CnpjOrigRecurso { get; set; }
        public string Id_InfoRRA { get; set; }

        public string VlrDespCustas { get; set; }

        public string VlrDespAdvogados { get; set; }
    }
}
