/*
 * Carries an XML string, the tag names, the CNPJ and the certificate options for a signing call.
 * Every property is bound to an upper-case JSON key through JsonProperty.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf
{
    public class FatEFDReinfAssinarXMLRequest
    {
        /// <summary>
        /// By default Required rejects null, empty and whitespace-only strings, but only when a
        /// DataAnnotations validator runs; Json.NET does not check it while deserializing.
        /// </summary>
        [Required(ErrorMessage = "XML não pode ser NULO ou VAZIO.")]
        [JsonProperty("XML")]
        public string XML { get; set; }

        [JsonProperty("IDREFERENCIA")]
        public string IdReferencia { get; set; }

        [Required(ErrorMessage = "Tag a ser assinada não pode ser NULO ou VAZIO.")]
        [JsonProperty("TAGASSINAR")]
        public string Tag { get; set; }

        [JsonProperty("TAGASSINATURA")]
        public string TagAssinatura { get; set; }

        [Required(ErrorMessage = "Cnpj da Empresa.Revenda não pode ser NULO ou VAZIO.")]
        [JsonProperty("CNPJ")]
        public string Cnpj { get; set; }

        [JsonProperty("SENHACERTIFICADOTOMCAT")]
        public string SenhaCertificadoTomcat { get; set; }

        /// <summary>
        /// The initializer makes an absent key read as false, but an explicit JSON null still
        /// leaves the property null.
        /// </summary>
        [JsonProperty("USACERTIFICADOTOMCAT")]
        public bool? UsaCertificadoTomcat { get; set; } = false;
    }
}
