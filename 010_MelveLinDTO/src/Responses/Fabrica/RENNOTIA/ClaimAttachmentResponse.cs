/*
 * Two small Newtonsoft.Json-bound shapes: a business-rule entry with a type and a description, and
 * an attachment that carries only a path.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class BusinessValidation
    {
        [JsonProperty("ruleType")]
        public string RuleType { get; set; }

        [JsonProperty("ruleDescription")]
        public string RuleDescription { get; set; }
    }

    public class Attachment
    {
        [JsonProperty("attachmentPath")]
        public string AttachmentPath { get; set; }
    }
    

}
