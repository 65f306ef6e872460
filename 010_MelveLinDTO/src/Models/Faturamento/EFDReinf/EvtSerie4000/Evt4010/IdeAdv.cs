/*
 * Three strings for each entry in DespProcJud's IdeAdv list; FatEFDIdeAdv has the same fields.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class IdeAdv {
        public string TpInscAdv { get; set; }
        public string NrInscAdv { get; set; }
        public string VlrAdv { get; set; }
    }
}
