using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    /// <summary>
    /// One lead as the maker's lead query returns it; the codes are stored on the DMS contact in the
    /// PRIRALOR_* columns and the customer fields fill the contact's person and phone.
    /// </summary>
    public class ObtainLeadsModelApi
    {
        [JsonPropertyName("leadsNo")]
        public string? LeadsNo { get; set; }
        [JsonPropertyName("firstName")]
        public string? FirstName { get; set; }
        [JsonPropertyName("lastName")]
        public string? LastName { get; set; }
        [JsonPropertyName("phone")]
        public string? Phone { get; set; }
        [JsonPropertyName("email")]
        public string? Email { get; set; }
        [JsonPropertyName("seriesCode")]
        public string? SeriesCode { get; set; }
        [JsonPropertyName("modelCode")]
        public string? ModelCode { get; set; }
        [JsonPropertyName("versionCode")]
        public string? VersionCode { get; set; }
        [JsonPropertyName("configureCode")]
        public string? ConfigureCode { get; set; }
        [JsonPropertyName("contactPref")]
        public string? ContactPref { get; set; }
        [JsonPropertyName("source")]
        public string? Source { get; set; }
        [JsonPropertyName("description")]
        public string? Description { get; set; }
        [JsonPropertyName("orgCode")]
        public string? OrgCode { get; set; }
        [JsonPropertyName("createdTime")]
        public string? CreatedTime { get; set; }
    }
}
