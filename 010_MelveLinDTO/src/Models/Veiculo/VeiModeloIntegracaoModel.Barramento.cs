/*
 * JSON record for a Credere modelo integration, with camelCase keys fixed by JsonProperty, plus a
 * request pairing a modelo with the Molicar codes available to the client.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{    
    public class IntegracaoCredereBarramento
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }

        [JsonProperty("modelo")]
        public string Modelo { get; set; }

        [JsonProperty("fipe")]
        public string Fipe { get; set; }

        [JsonProperty("molicar")]
        public string Molicar { get; set; }

        [JsonProperty("dataCriacao")]
        public DateTime DataCriacao { get; set; }

        /// <summary>
        /// Nullable, unlike DataCriacao, so a JSON null or missing key is accepted here.
        /// </summary>
        [JsonProperty("dataAtualizacao")]
        public DateTime? DataAtualizacao { get; set; }
    }

    public class BuscaMelhorMolicarIntegracaoBarramento
    {
        public string Modelo { get; set; }
        public List<string> MolicarDisponivelCliente { get; set; }
    }
}
