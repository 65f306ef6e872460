/*
 * An entry of IdeBenef's IdeOpSaude list that owns InfoReemb and InfoDependPL lists; IdIdeOpSaude
 * is int? here, but both child types keep IdIdeOpSaude as a string.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010 {
    public class IdeOpSaude {
        public int? IdIdeOpSaude { get; set; }
        public string NrInsc { get; set; }
        public string RegANS { get; set; }
        public string VlrSaude { get; set; }
        public List<InfoReemb> InfoReemb { get; set; }
        public List<InfoDependPL> InfoDependPL { get; set; }
        public string IdEvento { get; set; }
    }
}
