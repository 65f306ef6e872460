/*
 * A flat InfoProcRet: the same eight strings, all declared as string here, an extra
 * Id_InfoProcRet, and no DedSusp list.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class SelectInfoProcRet {
        public string TpProcRet { get; set; }
        public string NrProcRet { get; set; }
        public string CodSusp { get; set; }
        public string VlrNRetido { get; set; }
        public string VlrDepJud { get; set; }
        public string VlrCmpAnoCal { get; set; }
        public string VlrCmpAnoAnt { get; set; }
        public string VlrRendSusp { get; set; }
        public string Id_InfoProcRet { get; set; }
    }
}
