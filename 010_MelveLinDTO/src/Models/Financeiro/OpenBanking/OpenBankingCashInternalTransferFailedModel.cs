/*
 * Models a failed internal transfer notification for Newtonsoft.Json. The outer envelope carries
 * event metadata and a target_data payload typed TargetDataInternalTransferFailed.
 * TargetInternalTransferFailed pairs an AccountInternalTransferFailed account code with an
 * EntityInternalTransferFailed name.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class AccountInternalTransferFailed
    {
        [JsonProperty("account_code")]
        public string AccountCode { get; set; }
    }

    public class EntityInternalTransferFailed
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
    public class OpenBankingCashOutInternalTransferFailedModel
    {
        [JsonProperty("env")]
        public string Env { get; set; }

        /// <summary>
        /// Nullable, so a JSON null and a missing key both leave null instead of throwing; check
        /// HasValue before using it.
        /// </summary>
        [JsonProperty("event_happened_at")]
        public DateTime? EventHappenedAt { get; set; }

        [JsonProperty("event_notified_at")]
        public DateTime? EventNotifiedAt { get; set; }

        [JsonProperty("event_type")]
        public string EventType { get; set; }

        [JsonProperty("iat")]
        public int Iat { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("jti")]
        public string Jti { get; set; }

        [JsonProperty("nbf")]
        public int Nbf { get; set; }

        [JsonProperty("target_data")]
        public TargetDataInternalTransferFailed TargetData { get; set; }

        [JsonProperty("target_detail_uri")]
        public string TargetDetailUri { get; set; }

        [JsonProperty("target_id")]
        public string TargetId { get; set; }

        /// <summary>
        /// Typed object while TargetDetailUri is a string, so any JSON token here, including an
        /// object, is accepted without a type error.
        /// </summary>
        [JsonProperty("target_statement_uri")]
        public object TargetStatementUri { get; set; }

        [JsonProperty("target_type")]
        public string TargetType { get; set; }
    }

    /// <summary>
    /// Groups the receiving side as two nested objects, and either one is null when its key is
    /// absent.
    /// </summary>
    public class TargetInternalTransferFailed
    {
        [JsonProperty("account")]
        public AccountInternalTransferFailed Account { get; set; }

        [JsonProperty("entity")]
        public EntityInternalTransferFailed Entity { get; set; }
    }
}
