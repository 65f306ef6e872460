/*
 * The same seven strings as Evt4010's SelectInfoProcJud: FatEFDInfoProcJud's fields, named Descr
 * instead of Desc, with DespProcJud's two values moved up and Id_InfoProcJud added.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020 {
    public class SelectInfoProcJud {
        public string NrProc { get; set; }

        public string IndOrigRec { get; set; }

        public string CnpjOrigRecurso { get; set; }

        public string Descr { get; set; }

        public string Id_InfoProcJud { get; set; }
        public string VlrDespCustas { get; set; }

        public  string VlrDespAdvogados { get; set; }
    }
}
