/*
 * Used by both IdeOpSaude.InfoReemb and InfoDependPL.InfoReembDep; IdInfoReemb is int? while
 * IdIdeOpSaude is a string.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class InfoReemb {
        public int? IdInfoReemb { get; set; }
        public string TpInsc { get; set; }
        public string NrInsc { get; set; }
        public string VlrReemb { get; set; }
        public string VlrReembAnt { get; set; }
        public string IdIdeOpSaude { get; set; }
    }
}
