/*
 * Maps each property to a camelCase JSON name through JsonPropertyName, which System.Text.Json
 * honours when serializing and deserializing; other serializers ignore these attributes. Every
 * property is a nullable string, so a field absent from the JSON is left null instead of causing a
 * failure.
 */
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    /// <summary>
    /// LeadReportModel under the maker's JSON names, one entry of the "leads" list sent back.
    /// </summary>
    public class LeadReportModelApi
    {
        /// <summary>
        /// Renaming the C# property is harmless, but changing the string in this attribute changes
        /// the JSON field name on the wire.
        /// </summary>
        [JsonPropertyName("leadsNo")]
        public string? LeadsNo { get; set; }
        [JsonPropertyName("firstName")]
        public string? FirstName { get; set; }
        [JsonPropertyName("lastName")]
        public string? LastName { get; set; }
        [JsonPropertyName("modelCode")]
        public string? ModelCode { get; set; }
        [JsonPropertyName("seriesCode")]
        public string? SeriesCode { get; set; }
        [JsonPropertyName("contactPref")]
        public string? ContactPref { get; set; }
        [JsonPropertyName("source")]
        public string? Source { get; set; }
        [JsonPropertyName("description")]
        public string? Description { get; set; }
        /// <summary>
        /// Times are kept as raw strings, so no date parsing or time-zone conversion happens here;
        /// any format check is left to the code that reads them.
        /// </summary>
        [JsonPropertyName("createdTime")]
        public string? CreatedTime { get; set; }
        [JsonPropertyName("zipCode")]
        public string? ZipCode { get; set; }
        [JsonPropertyName("orgCode")]
        public string? OrgCode { get; set; }
        [JsonPropertyName("replyTime")]
        public string? ReplyTime { get; set; }
        [JsonPropertyName("phone")]
        public string? Phone { get; set; }
        [JsonPropertyName("email")]
        public string? Email { get; set; }
        [JsonPropertyName("country")]
        public string? Country { get; set; }
        [JsonPropertyName("state")]
        public string? State { get; set; }
        [JsonPropertyName("city")]
        public string? City { get; set; }
        [JsonPropertyName("paymentMethod")]
        public string? PaymentMethod { get; set; }
        [JsonPropertyName("updateTime")]
        public string? UpdateTime { get; set; }
        [JsonPropertyName("leadStatus")]
        public string? LeadStatus { get; set; }
    }
}
