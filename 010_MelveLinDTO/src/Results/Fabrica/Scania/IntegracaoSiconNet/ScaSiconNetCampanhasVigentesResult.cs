/*
 * Maps one current campaign from SiconNet. Code, status and campaign type stay strings. The
 * reference, initial and final dates are non-nullable DateTime, so Json.NET parses them, and a
 * missing key leaves DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaSiconNetCampanhasVigentesResult
    {
        [JsonProperty(PropertyName = "campaignCode")]
        public string CodigoCampanha { get; set; }
        [JsonProperty(PropertyName = "reference")]
        public DateTime Referencia { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
        [JsonProperty(PropertyName = "campaignType")]
        public string TipoCampanha { get; set; }
        [JsonProperty(PropertyName = "initialDate")]
        public DateTime DataInicial { get; set; }
        [JsonProperty(PropertyName = "finalDate")]
        public DateTime DataFinal { get; set; }
    }
}
