/*
 * Describes a file record exchanged as JSON through Newtonsoft attribute mappings. DataModel
 * carries the file's metadata, its EventModel history and its identifiers, and
 * DataModelArquivoUpload adds the content as Base64 text, so one object can carry both metadata
 * and payload. The JsonProperty strings, not the C# names, decide the wire keys: renaming a
 * property keeps the contract, but editing an attribute string breaks it.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class DataModelArquivoUpload : DataModel
    {
        /// <summary>
        /// Base64 text of the file content; the class itself does no encoding or decoding.
        /// </summary>
        [JsonProperty("arquivoBase64")]
        public string ArquivoBase64 { get; set; }
    }

    public class DataModel
    {
        [JsonProperty("fileType")]
        public string FileType { get; set; }
        [JsonProperty("fileChecksum")]
        public string FileChecksum { get; set; }
        [JsonProperty("fileEncoding")]
        public string FileEncoding { get; set; }
        [JsonProperty("documentType")]
        public string DocumentType { get; set; }
        [JsonProperty("documentSubType")]
        public string DocumentSubType { get; set; }
        [JsonProperty("country")]
        public string Country { get; set; }
        /// <summary>
        /// Brand and FileLanguage are typed object, so Newtonsoft keeps whatever JSON value
        /// arrives: a primitive is boxed, and an object or array is kept as a JSON token.
        /// </summary>
        [JsonProperty("brand")]
        public object Brand { get; set; }
        [JsonProperty("eventType")]
        public string EventType { get; set; }
        [JsonProperty("fileLanguage")]
        public object FileLanguage { get; set; }
        [JsonProperty("fileName")]
        public string FileName { get; set; }
        [JsonProperty("direction")]
        public string Direction { get; set; }
        /// <summary>
        /// Size is a non-nullable int: an absent key leaves 0, and a number beyond int range fails
        /// deserialization.
        /// </summary>
        [JsonProperty("size")]
        public int Size { get; set; }
        /// <summary>
        /// PurgeDate and LocalDate are non-nullable DateTime, so a missing key leaves
        /// DateTime.MinValue rather than null.
        /// </summary>
        [JsonProperty("purgeDate")]
        public DateTime PurgeDate { get; set; }
        [JsonProperty("localDate")]
        public DateTime LocalDate { get; set; }
        [JsonProperty("dealerId")]
        public string DealerId { get; set; }
        [JsonProperty("events")]
        public List<EventModel> Events { get; set; }
        [JsonProperty("providerSystem")]
        public string ProviderSystem { get; set; }
        [JsonProperty("temporaryUrl")]
        public string TemporaryUrl { get; set; }
        [JsonProperty("fileId")]
        public string FileId { get; set; }
    }

    public class EventModel
    {
        [JsonProperty("userId")]
        public string UserId { get; set; }
        [JsonProperty("eventType")]
        public string EventType { get; set; }
        [JsonProperty("eventDate")]
        public DateTime EventDate { get; set; }
    }
}
