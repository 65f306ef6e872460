/*
 * Reads the JSON field leadsNo, plural on the wire, into LeadNo.
 */
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class ReturnLeadNoModelApi
    {
        [JsonPropertyName("leadsNo")]
        public string LeadNo { get; set; }
    }
}
