/*
 * Binds a result body of IDLOTE and ID strings and an EVENTO list. Each item carries IDEVENTO,
 * STATUS and a DADOSEVENTORRECREPAD list of rows.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf
{
    public class FatGravarRetornoEFDReinfRequest
    {
        [JsonProperty("IDLOTE")]
        public string IdLote { get; set; }

        /// <summary>
        /// The key EVENTO is singular but must hold a JSON array; a single object here makes
        /// Newtonsoft.Json throw.
        /// </summary>
        [JsonProperty("EVENTO")]
        public List<Evento> Evento { get; set; }

        [JsonProperty("ID")]
        public string Id { get; set; }
    }

    public class Evento
    {
        [JsonProperty("IDEVENTO")]
        public string IdEvento { get; set; }

        [JsonProperty("STATUS")]
        public string Status { get; set; }

        [JsonProperty("DADOSEVENTORRECREPAD")]
        public List<DadosEventoRRecRepad> DadosEventoRRecRepad { get; set; }
    }

    /// <summary>
    /// Mirrors RRecRepAd key for key and adds NMEMPREXT; the property spellings differ (Repad
    /// versus RepAd), but the JSON keys match.
    /// </summary>
    public class DadosEventoRRecRepad
    {
        [JsonProperty("CNPJASSOCDESP")]
        public string CnpjAssocDesp { get; set; }

        [JsonProperty("VLRTOTALREP")]
        public string VlrTotalRep { get; set; }

        [JsonProperty("CRRECREPAD")]
        public string CrRecRepad { get; set; }

        [JsonProperty("VLRCRRECREPAD")]
        public string VlrCrRecRepad { get; set; }

        [JsonProperty("VLRCRRECREPADSUSP")]
        public string VlrCrRecRepadSusp { get; set; }

        [JsonProperty("NMEMPREXT")]
        public string NmEmprExt { get; set; }
    }
}
