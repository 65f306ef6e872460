/*
 * Describes one integration log result. DataAnnotations attributes bound each field, and
 * JsonProperty fixes the camelCase JSON key that each property reads and writes. The int, long and
 * DateTime fields cannot be null, so their Required checks never fail; the ranges that start at 1
 * are what reject the default 0.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Faturamento
{
    public class FatBelrorixLogResultadoModel
    {
        /// <summary>
        /// Required cannot fail on a non-nullable int, because an absent value becomes 0. The Range
        /// starting at 1 is what rejects that default.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        [JsonProperty("empresa")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O campo aceita apenas valores entre 1 e 99.")]
        [JsonProperty("revenda")]
        public int Revenda { get; set; }

        /// <summary>
        /// The upper bound 999999999999 has 12 digits and exceeds int.MaxValue (2147483647), so the
        /// property has to be long.
        /// </summary>
        [Required]
        [Range(1, 999999999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999999999.")]
        [JsonProperty("numeroNF")]
        public long NumeroNF { get; set; }

        [Required]
        [MaxLength(5, ErrorMessage = "O campo aceita no máximo 5 caracteres.")]
        [JsonProperty("serieNF")]
        public string SerieNF { get; set; }

        /// <summary>
        /// MaxLength checks length only, not content. A 15-character string fails, and an empty
        /// string passes MaxLength but fails Required.
        /// </summary>
        [Required]
        [MaxLength(14, ErrorMessage = "O campo aceita no máximo 14 caracteres.")]
        [JsonProperty("cgcCpf")]
        public string CgcCpf { get; set; }

        /// <summary>
        /// Required always passes for a non-nullable DateTime. A missing value arrives as
        /// DateTime.MinValue and is accepted.
        /// </summary>
        [Required]
        [JsonProperty("dataHoraEvento")]
        public DateTime DataHoraEvento { get; set; }

        [Required]
        [MaxLength(1000, ErrorMessage = "O campo aceita no máximo 1000 caracteres.")]
        [JsonProperty("descricaoErro")]
        public string DescricaoErro { get; set; }

        [Required]
        [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caracteres.")]
        [JsonProperty("situacao")]
        public string Situacao { get; set; }

        /// <summary>
        /// Contador is a one-character string here, while FatBelrorixLogModel keeps an int
        /// Contador, so copying between the two needs a conversion; a count of 10 would not fit.
        /// </summary>
        [Required]
        [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caracteres.")]
        [JsonProperty("contador")]
        public string Contador { get; set; }

        [Required]
        [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caracteres.")]
        [JsonProperty("transacao")]
        public string Transacao { get; set; }

        [Required]
        [MaxLength(1, ErrorMessage = "O campo aceita no máximo 1 caracteres.")]
        [JsonProperty("tipoErro")]
        public string TipoErro { get; set; }
    }
}
