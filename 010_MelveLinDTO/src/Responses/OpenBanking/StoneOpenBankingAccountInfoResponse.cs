/*
 * Deserializes account details with Newtonsoft.Json. Every key maps to a string property, so codes
 * and documents keep their text exactly as received, leading zeros included.
 */
namespace MelveLin.DTO.Responses.OpenBanking;
using Newtonsoft.Json;



public class StoneOpenBankingAccountInfoResponse
{
    [JsonProperty("account_code")]
    public string AccountCode { get; set; } = default!;

    [JsonProperty("branch_code")]
    public string BranchCode { get; set; } = default!;

    /// <summary>
    /// created_at stays as text here, unlike the DateTime timestamps in the transfer responses.
    /// </summary>
    [JsonProperty("created_at")]
    public string CreatedAt { get; set; } = default!;

    [JsonProperty("id")]
    public string Id { get; set; } = default!;

    [JsonProperty("owner_document")]
    public string OwnerDocument { get; set; } = default!;

    [JsonProperty("owner_id")]
    public string OwnerId { get; set; } = default!;

    [JsonProperty("owner_name")]
    public string OwnerName { get; set; } = default!;

    [JsonProperty("status")]
    public string Status { get; set; } = default!;
}
