/*
 * Holds the JSON result of a file insert: the stored file's name, path and content type, plus a
 * numeric status code, a message code and a message text.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class InserirArquivoClaraResponse
    {
        [JsonProperty("fileName")]
        public string FileName { get; set; }

        [JsonProperty("filePath")]
        public string FilePath { get; set; }

        [JsonProperty("fileContentType")]
        public string FileContentType { get; set; }

        /// <summary>
        /// Kept as an int, so a missing statusCode key leaves 0 and a JSON null throws during
        /// deserialization.
        /// </summary>
        [JsonProperty("statusCode")]
        public int StatusCode { get; set; }

        [JsonProperty("messageCode")]
        public string MessageCode { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
    
}
