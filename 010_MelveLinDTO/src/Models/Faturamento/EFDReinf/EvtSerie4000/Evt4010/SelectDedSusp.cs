/*
 * A flat DedSusp without its BenefPen list, plus an Id_DedSusp string.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class SelectDedSusp {
        public string IndTpDeducao { get; set; }
        public string VlrDedSusp { get; set; }
        public string Id_DedSusp { get; set; }
    }
}
