/*
 * Wraps a list of leads under the JSON key leads, as one request body.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class LeadReportListRequestModel
    {
        [JsonPropertyName("leads")]
        public List<LeadReportModelApi> Leads { get; set; }
    }
}
