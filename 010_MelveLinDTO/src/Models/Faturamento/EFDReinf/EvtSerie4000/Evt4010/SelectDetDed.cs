/*
 * Flat form of DetDed: the same five strings with no BenefPen list, plus an extra Id_DetDed
 * string.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class SelectDetDed {
        public string IndTpDeducao { get; set; }
        public string VlrDeducao { get; set; }
        public string InfoEntid { get; set; }
        public string NrInscPrevComp { get; set; }
        public string VlrPatrocFunp { get; set; }
        public string Id_DetDed { get; set; }
    }
}
