/*
 * Models a JSON reply of "statusCode", "processStatus" and a nested "response" object whose only
 * field is the "idc" string.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class ServiceResponse
    {
        /// <summary>
        /// Defaults give the enum's zero value and null for both references, so the empty
        /// constructor builds a blank reply.
        /// </summary>
        public ServiceResponse(ServiceResponseCode statusCode = default, string? processStatus = null, ServiceResponseIdC? response = null)
        {
            StatusCode = statusCode;
            ProcessStatus = processStatus;
            Response = response;
        }

        [JsonProperty(PropertyName = "statusCode")]
        public ServiceResponseCode StatusCode { get; set; }

        [JsonProperty(PropertyName = "processStatus")]
        public string? ProcessStatus { get; set; }

        [JsonProperty(PropertyName = "response")]
        public ServiceResponseIdC? Response { get; set; }
    }

    public class ServiceResponseIdC
    {
        [JsonProperty(PropertyName = "idc")]
        public string? Idc { get; set; }
    }
}
