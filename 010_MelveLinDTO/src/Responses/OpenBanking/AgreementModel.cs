/*
 * Binds a JSON agreement record, keyed in snake_case through JsonProperty.
 * InsereSacadoEletronicoResponse nests this record under its Agreement property.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// Model para trazer dados do convenio do cliente no Stone
/// Nos da as informações necessárias para emissão dos boletos e transferencias de pix
/// </summary>
namespace MelveLin.DTO.Responses.OpenBanking
{
    public class AgreementModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("branch_type")]
        public string BranchType { get; set; }

        [JsonProperty("branch_code")]
        public string BranchCode { get; set; }

        [JsonProperty("account_type")]
        public string AccountType { get; set; }

        [JsonProperty("account_code")]
        public string AccountCode { get; set; }

        /// <summary>
        /// Status is kept as raw text, and no set of allowed values is enforced here.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Every timestamp here is DateTime?, so an absent key or a JSON null leaves the property
        /// null instead of failing conversion. A step that has not happened yet therefore reads as
        /// a null date.
        /// </summary>
        [JsonProperty("inserted_at")]
        public DateTime? InsertedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("registration_requested_at")]
        public DateTime? RegistrationRequestedAt { get; set; }

        [JsonProperty("registered_at")]
        public DateTime? RegisteredAt { get; set; }

        [JsonProperty("cancellation_requested_at")]
        public DateTime? CancellationRequestAt { get; set; }

        [JsonProperty("cancelled_at")]
        public DateTime? CancelledAt { get; set; }


    }
}
