/*
 * Maps a reply that describes a request and the state of the resource it concerns. The top type
 * nests the helper types declared below it: ResourceDetails holds status checks, RequestMetadata
 * holds request origin data, MarketingData holds campaign tags, and Metadata holds an empty
 * object. User is filled from the user key through UserModel from the Financeiro models.
 */
using System;
using MelveLin.DTO.Models.Financeiro;
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.OpenBanking
{
    public class DadosPedidoPagamentoStoneResponse
    {
        /// <summary>
        /// Error is object, so any error payload is kept in whatever form Newtonsoft produces
        /// (JObject, string or null), and nothing here inspects it.
        /// </summary>
        [JsonProperty("error")]
        public object Error { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// InsertedAt and UpdatedAt are non-nullable DateTime: an absent key leaves
        /// DateTime.MinValue, and a JSON null fails deserialization of the whole reply.
        /// </summary>
        [JsonProperty("inserted_at")]
        public DateTime InsertedAt { get; set; }

        [JsonProperty("marketing_data")]
        public MarketingData MarketingData { get; set; }

        /// <summary>
        /// Metadata declares no properties, so every key inside metadata is dropped while reading.
        /// Only its presence survives, as a non-null empty instance.
        /// </summary>
        [JsonProperty("metadata")]
        public Metadata Metadata { get; set; }

        [JsonProperty("organization_id")]
        public string OrganizationId { get; set; }

        [JsonProperty("owner_id")]
        public string OwnerId { get; set; }

        [JsonProperty("owner_type")]
        public string OwnerType { get; set; }

        [JsonProperty("request_id")]
        public string RequestId { get; set; }

        [JsonProperty("request_metadata")]
        public RequestMetadata RequestMetadata { get; set; }

        [JsonProperty("resource_details")]
        public ResourceDetails ResourceDetails { get; set; }

        [JsonProperty("resource_type")]
        public string ResourceType { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("subject_id")]
        public string SubjectId { get; set; }

        [JsonProperty("updated_at")]
        public DateTime UpdatedAt { get; set; }

        [JsonProperty("user_id")]
        public string UserId { get; set; }
        [JsonProperty("user")]
        public UserModel User { get; set; }



    }
    /// <summary>
    /// Each check appears as a status value plus a changed_at and a timestamp date. All eight dates
    /// are non-nullable DateTime and UserEmailVerified is a bool, so each of these keys must hold a
    /// value or be absent, or the reply fails to deserialize.
    /// </summary>
    public class ResourceDetails
    {
        [JsonProperty("account_status")]
        public string AccountStatus { get; set; }

        [JsonProperty("account_status_changed_at")]
        public DateTime AccountStatusChangedAt { get; set; }

        [JsonProperty("account_status_timestamp")]
        public DateTime AccountStatusTimestamp { get; set; }

        [JsonProperty("user_automatic_checks_status")]
        public string UserAutomaticChecksStatus { get; set; }

        [JsonProperty("user_automatic_checks_status_changed_at")]
        public DateTime UserAutomaticChecksStatusChangedAt { get; set; }

        [JsonProperty("user_automatic_checks_status_timestamp")]
        public DateTime UserAutomaticChecksStatusTimestamp { get; set; }

        [JsonProperty("user_email_verified")]
        public bool UserEmailVerified { get; set; }

        [JsonProperty("user_email_verified_changed_at")]
        public DateTime UserEmailVerifiedChangedAt { get; set; }

        [JsonProperty("user_email_verified_timestamp")]
        public DateTime UserEmailVerifiedTimestamp { get; set; }

        [JsonProperty("user_input_assessment_status")]
        public string UserInputAssessmentStatus { get; set; }

        [JsonProperty("user_input_assessment_status_changed_at")]
        public DateTime UserInputAssessmentStatusChangedAt { get; set; }

        [JsonProperty("user_input_assessment_status_timestamp")]
        public DateTime UserInputAssessmentStatusTimestamp { get; set; }
    }
    public class Metadata
    {
    }
    /// <summary>
    /// Fields that may arrive as null or in varying types are typed object, while RemoteIp,
    /// RequestId and UserAgent are bound as strings.
    /// </summary>
    public class RequestMetadata
    {
        [JsonProperty("device_generated_id")]
        public object DeviceGeneratedId { get; set; }

        [JsonProperty("idempotency_key")]
        public object IdempotencyKey { get; set; }

        [JsonProperty("platform_id")]
        public object PlatformId { get; set; }

        [JsonProperty("referer")]
        public object Referer { get; set; }

        [JsonProperty("remote_ip")]
        public string RemoteIp { get; set; }

        [JsonProperty("request_id")]
        public string RequestId { get; set; }

        [JsonProperty("user_agent")]
        public string UserAgent { get; set; }
    }
    /// <summary>
    /// All utm fields are object: absent campaign tags stay null, and present ones keep whatever
    /// JSON type they arrive in.
    /// </summary>
    public class MarketingData
    {
        [JsonProperty("utm_adname")]
        public object UtmAdname { get; set; }

        [JsonProperty("utm_campaign")]
        public object UtmCampaign { get; set; }

        [JsonProperty("utm_content")]
        public object UtmContent { get; set; }

        [JsonProperty("utm_medium")]
        public object UtmMedium { get; set; }

        [JsonProperty("utm_source")]
        public object UtmSource { get; set; }

        [JsonProperty("utm_term")]
        public object UtmTerm { get; set; }
    }
}
