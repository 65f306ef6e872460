/*
 * An entry of IdeBenef's IdePgto list: NatRend and Observ strings over an InfoPgto list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class IdePgto {
        public string NatRend { get; set; }
        public string  Observ { get; set; }
        public List<InfoPgto> InfoPgto { get; set; }
    }
}
