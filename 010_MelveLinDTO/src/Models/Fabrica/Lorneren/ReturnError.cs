/*
 * Has the same shape as Response, mapping code, message and errors, but here the code property
 * keeps the name Code.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ReturnError
    {
        [JsonProperty("code")]
        public int Code { get; set; }

        [JsonProperty("message")]
        public string? Message { get; set; }

        [JsonProperty("errors")]
        public List<string>? Errors { get; set; }
    }
}
