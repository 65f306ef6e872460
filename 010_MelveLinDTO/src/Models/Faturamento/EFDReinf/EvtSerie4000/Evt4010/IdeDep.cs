/*
 * Three strings for each entry in IdeBenef's IdeDep list, with no nested lists.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class IdeDep {
        public string CPFDep { get; set; }
        public string RelDep { get; set; }
        public string DescrDep { get; set; }
    }
}
