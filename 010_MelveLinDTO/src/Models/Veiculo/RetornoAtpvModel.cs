/*
 * Wraps a PDF returned as a Base64 string under the JSON key pdfAtpvBase64.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornoAtpvModel
    {
        [JsonProperty(PropertyName = "pdfAtpvBase64")]
        public string? PdfAtpvBase64 { get; set; }
    }
}
