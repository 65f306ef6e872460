/*
 * JSON shapes for the Bitly link-shortening service. BitLyEnvioModel holds the fields sent,
 * BitLyRetornoModel a successful reply with nested ReferencesModel and DeepLinksModel items, and
 * BitLyErrorModel an error reply with ErrorsModel entries. JsonProperty attributes bind PascalCase
 * properties to the service's snake_case keys. Renaming a C# property keeps the mapping, but
 * changing an attribute string breaks it.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Geral.ModulosFuncionalidades
{
    public class ReferencesModel
    {
        [JsonProperty("property1")]
        public string Property1 { get; set; }

        [JsonProperty("property2")]
        public string Property2 { get; set; }
    }
    /// <summary>
    /// Fields sent to the service: long_url is the address to shorten, while group_id and domain
    /// choose the Bitly group and short domain.
    /// </summary>
    public class BitLyEnvioModel
    {
        [JsonProperty("group_id")]
        public string GroupId { get; set; }


        [JsonProperty("domain")]
        public string Domain { get; set; }


        [JsonProperty("long_url")]
        public string LongUrl { get; set; }
    }
    /// <summary>
    /// Timestamps such as created and modified stay raw strings, so deserialization does no date
    /// parsing and callers must parse them if needed.
    /// </summary>
    public class DeepLinksModel
    {
        [JsonProperty("bitlink")]
        public string BitLink { get; set; }

        [JsonProperty("install_url")]
        public string InstallUrl { get; set; }

        [JsonProperty("created")]
        public string Created { get; set; }

        [JsonProperty("app_uri_path")]
        public string AppUriPath { get; set; }

        [JsonProperty("modified")]
        public string Modified { get; set; }

        [JsonProperty("install_type")]
        public string InstallType { get; set; }

        [JsonProperty("guid")]
        public string Guid { get; set; }

        [JsonProperty("os")]
        public string Os { get; set; }

        /// <summary>
        /// Bound to brand_guid through the attribute; the JSON key, not the property name, decides
        /// the mapping.
        /// </summary>
        [JsonProperty("brand_guid")]
        public string BrandGuild { get; set; }
    }
    public class BitLyRetornoModel
    {
        [JsonProperty("references")]
        public ReferencesModel References { get; set; }

        [JsonProperty("archived")]
        public bool Archived { get; set; }

        [JsonProperty("tags")]
        public string[] Tags { get; set; }

        /// <summary>
        /// Kept as a string rather than DateTime, so any format the service returns deserializes
        /// without error.
        /// </summary>
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("deeplinks")]
        public DeepLinksModel[] DeepLinks { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        [JsonProperty("long_url")]
        public string LongUrl { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("custom_bitlinks")]
        public string[] CustomBitlinks { get; set; }

        /// <summary>
        /// link holds the short address the service returned for long_url.
        /// </summary>
        [JsonProperty("link")]
        public string Link { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }
    }
    public class BitLyErrorModel
    {
        /// <summary>
        /// Reads the "_message" key, leading underscore included; ErrorsModel maps its Message the
        /// same way.
        /// </summary>
        [JsonProperty("_message")]
        public string Message { get; set; }

        [JsonProperty("errors")]
        public ErrorsModel[] Errors { get; set; }

        [JsonProperty("resource")]
        public string Resource { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
    public class ErrorsModel
    {
        [JsonProperty("field")]
        public string Field { get; set; }

        [JsonProperty("_message")]
        public string Message { get; set; }

        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }
    }
}
