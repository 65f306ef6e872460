/*
 * String fields for one CpfDep entry, held in the lists of both DedSusp and DetDed.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class BenefPen {
        public string CpfDep { get; set; }
        public string VlrDepen { get; set; }
        public string  VlrDepenSusp { get; set; }
    }
}
