/*
 * Binds one flat JSON object of upper-case keys to string properties: header identifiers, a
 * responsible person's contact fields, four EVENTOnnnn markers, send and delivery protocols, a
 * closing field, a status and a receipt number. Each value stays null when its key is absent.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4099
{
    public class FatEFDEvtFechAberResponse
    {
        [JsonProperty("ID")]
        public string? Id { get; set; } = null;

        [JsonProperty("PERAPUR")]
        public string? PerApur { get; set; } = null;

        [JsonProperty("TPAMB")]
        public string? TpAmb { get; set; } = null;

        [JsonProperty("PROCEMI")]
        public string? ProcEmi { get; set; } = null;

        [JsonProperty("VERPROC")]
        public string? VerProc { get; set; } = null;

        [JsonProperty("TPINSC")]
        public string? TpInsc { get; set; } = null;

        [JsonProperty("NRINSC")]
        public string? NrInsc { get; set; } = null;

        [JsonProperty("NMRESP")]
        public string? NmResp { get; set; } = null;

        [JsonProperty("CPFRESP")]
        public string? CpfResp { get; set; } = null;

        [JsonProperty("TELEFONE")]
        public string? Telefone { get; set; } = null;

        [JsonProperty("EMAIL")]
        public string? Email { get; set; } = null;

        /// <summary>
        /// The C# name is upper case, unlike its neighbours, but JsonProperty fixes the key, so
        /// EVENTO4010 is read and written like the other markers.
        /// </summary>
        [JsonProperty("EVENTO4010")]
        public string? EVENTO4010 { get; set; } = null;

        [JsonProperty("EVENTO4020")]
        public string? Evento4020 { get; set; } = null;

        [JsonProperty("EVENTO4040")]
        public string? Evento4040 { get; set; } = null;

        [JsonProperty("EVENTO4080")]
        public string? Evento4080 { get; set; } = null;

        /// <summary>
        /// PROTOCOLOENVIO and PROTOCOLOENTREGA are separate keys and are kept in separate
        /// properties.
        /// </summary>
        [JsonProperty("PROTOCOLOENVIO")]
        public string? ProtocoloEnvio { get; set; } = null;

        [JsonProperty("PROTOCOLOENTREGA")]
        public string? ProtocoloEntrega { get; set; } = null;

        [JsonProperty("FECHRET")]
        public string? FechRet { get; set; } = null;

        [JsonProperty("STATUS")]
        public string? Status { get; set; } = null;

        [JsonProperty("NRRECIBO")]
        public string? NrRecibo { get; set; } = null;
    }
}
