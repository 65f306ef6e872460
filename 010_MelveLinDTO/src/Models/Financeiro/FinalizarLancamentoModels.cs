/*
 * Json.NET binding shapes for phone and billing-address data, mapping Portuguese property names to
 * snake_case JSON keys. PhonesModel holds up to two PhoneModel entries, and BillingAdressModel
 * extends EnderecoModel with street-level fields.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Requests.Financeiro;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class PhonesModel
    {
        /// <summary>
        /// NullValueHandling.Ignore leaves a null phone out of the serialized JSON, so a payload
        /// can carry just one of the two keys.
        /// </summary>
        [JsonProperty(PropertyName = "home_phone", NullValueHandling = NullValueHandling.Ignore)]
        public PhoneModel? Residencial { get; set; }

        [JsonProperty(PropertyName = "mobile_phone", NullValueHandling = NullValueHandling.Ignore)]
        public PhoneModel? Celular { get; set; }
    }

    public class PhoneModel
    {
        /// <summary>
        /// The default is set in the constructor, so it stays when country_code is absent from the
        /// JSON being read; an explicit JSON null still overwrites it.
        /// </summary>
        public PhoneModel()
        {
            CodigoPais = "55";
        }

        [JsonProperty(PropertyName = "country_code")]
        public string? CodigoPais { get; set; }

        [JsonProperty(PropertyName = "area_code")]
        public string? CodigoArea { get; set; }

        [JsonProperty(PropertyName = "number")]
        public string? Numero { get; set; }
    }

    public class BillingAdressModel : EnderecoModel
    {
        [JsonProperty(PropertyName = "street")]
        public string? Rua { get; set; }

        [JsonProperty(PropertyName = "number")]
        public string? Numero { get; set; }

        [JsonProperty(PropertyName = "complement")]
        public string? Complemento { get; set; }

        [JsonProperty(PropertyName = "neighborhood")]
        public string? Regiao { get; set; }

        [JsonProperty(PropertyName = "line_2")]
        public string? Linha2 { get; set; }
    }
}
