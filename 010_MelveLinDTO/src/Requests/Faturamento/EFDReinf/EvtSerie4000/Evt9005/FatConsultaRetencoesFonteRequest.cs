/*
 * Binds a query body made of two strings, PERAPUR and NRINSC, and a TIPOEVENTOS list whose items
 * pair a TIPOEVENTO with an IDEVENTO, all kept as text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005
{
    public class FatConsultaRetencoesFonteRequest
    {
        [JsonProperty("PERAPUR")]
        public string PerApur { get; set; }

        /// <summary>
        /// Stays null, not empty, when the TIPOEVENTOS key is absent, because Newtonsoft.Json only
        /// sets properties whose keys it finds.
        /// </summary>
        [JsonProperty("TIPOEVENTOS")]
        public List<TipoEvento> TipoEventos { get; set; }

        [JsonProperty("NRINSC")]
        public string NrInsc { get; set; }
    }

    /// <summary>
    /// Reads TIPOEVENTO, whereas the nested TipoEvento of the Evt9015 consult reads TPEVENTO, so
    /// the two are not interchangeable in JSON.
    /// </summary>
    public class TipoEvento
    {
        [JsonProperty("TIPOEVENTO")]
        public string TpEvento { get; set; }

        [JsonProperty("IDEVENTO")]
        public string IdEvento { get; set; }
    }
}
