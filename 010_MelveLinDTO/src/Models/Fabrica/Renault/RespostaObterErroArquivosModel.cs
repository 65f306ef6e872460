/*
 * Maps an error body holding a list of ErrorDetailModel entries, each a code and a message, plus
 * an error_reference typed object so any JSON value fits.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Renault

{
    public class ErrorResponseModel
    {
        [JsonProperty("errors")]
        public List<ErrorDetailModel> Errors { get; set; }
        [JsonProperty("error_reference")]
        public object ErrorReference { get; set; }
    }

    public class ErrorDetailModel
    {
        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }
        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }
}
