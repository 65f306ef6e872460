/*
 * Describes a scheduled DMS query for JSON exchange and validation: identity, SQL payload, status,
 * CNP code, deadline and periodicity. Camel-case JsonProperty names apply where the attribute is
 * set. ultima_execucao, brirazo_execucao and sqltxt have no such attribute, so they serialize
 * under their C# names.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models
{
    public class GerSelectDmsModel
    {
        [Required]
        [JsonProperty("id")]
        public int id { get; set; }

        [Required]
        [JsonProperty("identificacao")]
        [StringLength(200, MinimumLength = 0)]
        public string identificacao { get; set; }

        [JsonProperty("sql")]
        public byte[] sql { get; set; }

        [JsonProperty("idUsuario")]
        public int? id_usuario { get; set; }

        [JsonProperty("dataAlteracao")]
        public DateTime? data_alteracao { get; set; }

        /// <summary>
        /// Only "A" or "I" passes, and Required rejects null and empty.
        /// </summary>
        [Required]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[AI]", ErrorMessage = "Apenas as letras A ou I são permitidas(A-> ATIVO, I-> INATIVO).")]
        [JsonProperty("status")]
        public string status { get; set; }

        [JsonProperty("codigoCNP")]
        [StringLength(6, MinimumLength = 0)]
        public string? codigo_cnp { get; set; }

        /// <summary>
        /// The type is nullable, so Required here does reject a missing data_limite.
        /// </summary>
        [Required]
        [JsonProperty("dataLimite")]
        public DateTime? data_limite { get; set; }

        /// <summary>
        /// The value must be exactly one of U, D or T, because the regex has to span the whole
        /// value.
        /// </summary>
        [Required]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[UDT]", ErrorMessage = "Apenas as letras U, D ou T são permitidas(U-> UNICO, D-> DIAS, T-> TEMPO).")]
        [JsonProperty("periodicidade")]
        public string periodicidade { get; set; }

        [JsonProperty("tempoPeriodicidade")]
        public int? tempo_periodicidade { get; set; }

        public DateTime? ultima_execucao { get; set; }

        /// <summary>
        /// This field is non-nullable, so it stays DateTime.MinValue until it is set.
        /// </summary>
        public DateTime brirazo_execucao { get; set; }

        [StringLength(8000, MinimumLength = 0)]
        public string? sqltxt { get; set; }
    }
}
