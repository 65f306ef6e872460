/*
 * IdePgto's NatRend and Observ flattened with Id_IdePgto, plus NroNFSe and SerieNFSe, names that
 * also appear on InfoPgto.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class SelectIdePgto {
        public string NatRend { get; set; }
        public string Observ { get; set; }
        public string Id_IdePgto { get; set; }

        public string NroNFSe { get; set; }

        public string SerieNFSe { get; set; }
    }
}
