/*
 * Eight plain string properties with no logic; InfoPgtoExt holds a list of these, and FatEFDEndExt
 * in the Evt4020 namespace has the same eight names.
 */
namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class EndExt {
        public string  DscLograd { get; set; }
        public string  NrLograd { get; set; }
        public string  Complem { get; set; }
        public string  Bairro { get; set; }
        public string  Cidade { get; set; }
        public string  Estado { get; set; }
        public string  CodPostal { get; set; }
        public string  Telef { get; set; }
    }
}
