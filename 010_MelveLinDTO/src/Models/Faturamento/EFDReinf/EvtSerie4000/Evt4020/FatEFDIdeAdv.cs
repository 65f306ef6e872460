/*
 * The same three strings as IdeAdv, held in the list of FatEFDDespProcJud.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    public class FatEFDIdeAdv {

        public string TpInscAdv { get; set; }
        public string NrInscAdv { get; set; }
        public string VlrAdv { get; set; }
    }
}
