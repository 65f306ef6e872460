/*
 * Wraps a message and its listener metadata; Login attaches it as the source of 423 exceptions.
 */
using Newtonsoft.Json;

namespace MelveLin.Geral
{
    public class ResponseErrorLocked
    {
        /// <summary>
        /// There is no JsonProperty here, so the property keeps its declared name when serialized.
        /// </summary>
        public string Message { get; set; }

        [JsonProperty(PropertyName = "metadata")]
        public ResponseErrorListener Metadata { get; set; }
    }
}
