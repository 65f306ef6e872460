/*
 * Reads a reply with a code, a message and an error list. The JSON field code maps to StatusCode,
 * whereas ReturnError maps it to Code.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class Response
    {
        [JsonProperty("code")]
        public int StatusCode { get; set; }

        [JsonProperty("message")]
        public string? Message { get; set; }

        [JsonProperty("errors")]
        public List<string>? Errors { get; set; }
    }
}
