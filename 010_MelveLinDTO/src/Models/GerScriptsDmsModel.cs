/*
 * Describes one DMS script record for JSON exchange and validation: identity, SQL payload, author,
 * version and execution outcome. Properties with JsonProperty use camel-case names in JSON.
 * data_execucao, retorno_execucao, erro_execucao, sqltxt and retorno_enviado have no such
 * attribute, so Newtonsoft serializes them under their C# names.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models
{
    public class GerScriptsDmsModel
    {
        [Required]
        [JsonProperty("id")]
        public int id { get; set; }

        [Required]
        [JsonProperty("identificacao")]
        [StringLength(200, MinimumLength = 0)]
        public string identificacao { get; set; }

        /// <summary>
        /// Newtonsoft writes a byte array as a base64 string.
        /// </summary>
        [JsonProperty("sql")]
        public byte[] sql { get; set; }

        [JsonProperty("idUsuario")]
        public int? id_usuario { get; set; }

        [JsonProperty("dataAlteracao")]
        public DateTime? data_alteracao { get; set; }

        [JsonProperty("versao")]
        [StringLength(200, MinimumLength = 0)]
        public string? versao { get; set; }

        public DateTime? data_execucao { get; set; }

        /// <summary>
        /// Null and empty pass these checks. Any other value must match the regex in full, so only
        /// S, E or N is accepted.
        /// </summary>
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[SEN]", ErrorMessage = "Apenas as letras S ou E são permitidas(S -> Sucesso, E-> Erro, N-> Não executado).")]
        public string? retorno_execucao { get; set; }

        [StringLength(200, MinimumLength = 0)]
        public string? erro_execucao { get; set; }

        [StringLength(8000, MinimumLength = 0)]
        public string? sqltxt { get; set; }

        /// <summary>
        /// Accepts only S or N. Null or empty also passes, because the field is not Required.
        /// </summary>
        [StringLength(1, ErrorMessage = "O campo permite apenas uma letra.")]
        [RegularExpression("[SN]", ErrorMessage = "Apenas as letras S ou E são permitidas(S -> Sim, N-> Não).")]
        public string? retorno_enviado { get; set; }

        [JsonProperty("flagLiberarScript")]
        public int flag_liberacao_script { get; set; }

        [JsonProperty("status")]
        public bool status { get; set; }
    }
}
