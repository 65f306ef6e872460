/*
 * Describes one news item for JSON exchange through Newtonsoft.Json and for data-annotation
 * validation. Title, description and brand are required and length-limited. State, inclusion date,
 * importance flag and feed user are optional.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerNovNovidadesModel
    {
        [Required]
        [JsonProperty("id")]
        public int id { get; set; }
        [Required]
        [JsonProperty("titulo")]
        [StringLength(100, MinimumLength = 0)]
        public string titulo { get; set; }
        [Required]
        [JsonProperty("descricao")]
        [StringLength(300, MinimumLength = 0)]
        public string descricao { get; set; }
        [Required]
        [JsonProperty("marca")]
        [StringLength(100, MinimumLength = 0)]
        public string marca { get; set; }
        [JsonProperty("estado")]
        [StringLength(2, MinimumLength = 0)]
        public string? estado { get; set; }
        [JsonProperty("data_inclusao")]
        public DateTime? data_inclusao { get; set; }
        /// <summary>
        /// importante must match the whole pattern, so only "S" or "N" pass; a null value skips
        /// both checks.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou N são permitidas(S-> importante, N-> Não importante).")]
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [JsonProperty("importante")]
        public string? importante { get; set; }
        /// <summary>
        /// The JSON names differ from the property names here. A payload field "id_usuario" fills
        /// id_usuario_feed and "nome_usuario" fills nome_usuario_feed, and serialization writes
        /// them back out under the shorter names.
        /// </summary>
        [JsonProperty("id_usuario")]
        public int? id_usuario_feed { get; set; }
        [StringLength(40, MinimumLength = 0)]
        [JsonProperty("nome_usuario")]
        public string? nome_usuario_feed { get; set; }
    }
}
