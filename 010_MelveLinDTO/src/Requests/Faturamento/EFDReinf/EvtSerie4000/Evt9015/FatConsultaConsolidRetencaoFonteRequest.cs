/*
 * Binds a consult body of NRINSC and PERAPUR strings plus a TIPOEVENTOS list of event-type items.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9015
{
    public class FatConsultaConsolidRetencaoFonteRequest
    {
        [JsonProperty("TIPOEVENTOS")]
        public List<TipoEvento> TipoEventos { get; set; }

        [JsonProperty("NRINSC")]
        public string NrInsc { get; set; }

        [JsonProperty("PERAPUR")]
        public string PerApur { get; set; }

        /// <summary>
        /// Nested, so outside code names it FatConsultaConsolidRetencaoFonteRequest.TipoEvento; it
        /// reads TPEVENTO, not the TIPOEVENTO key used by Evt9005.TipoEvento.
        /// </summary>
        public class TipoEvento
        {
            [JsonProperty("TPEVENTO")]
            public string TpEvento { get; set; }
        }
    }
}
