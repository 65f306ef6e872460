/*
 * Filters integration log entries. Empresa and Revenda are Required and range-checked, while every
 * other field is optional, so an omitted filter arrives as null and skips validation. The bounds
 * match FatBelrorixLogResultadoModel for the fields the two share, except Situacao.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Faturamento
{
    public class ObterFatBelrorixLogModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999.")]
        [JsonProperty("empresa")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O campo aceita apenas valores entre 1 e 99.")]
        [JsonProperty("revenda")]
        public int Revenda { get; set; }

        /// <summary>
        /// Range passes null, so omitting NumeroNF is valid, while a value of 0 that is sent fails
        /// because the range starts at 1.
        /// </summary>
        [Range(1, 999999999999, ErrorMessage = "O campo aceita apenas valores entre 1 e 999999999999.")]
        [JsonProperty("numeroNF")]
        public long? NumeroNF { get; set; }

        [MaxLength(5, ErrorMessage = "O campo aceita no máximo 5 caracteres.")]
        [JsonProperty("serieNF")]
        public string SerieNF { get; set; }

        [MaxLength(14, ErrorMessage = "O campo aceita no máximo 14 caracteres.")]
        [JsonProperty("cgcCpf")]
        public string CgcCpf { get; set; }

        /// <summary>
        /// Both dates are optional and independent of each other, since no attribute relates
        /// DataInicial to DataFinal.
        /// </summary>
        [JsonProperty("dataInicial")]
        public DateTime? DataInicial { get; set; }

        [JsonProperty("dataFinal")]
        public DateTime? DataFinal { get; set; }

        /// <summary>
        /// Situacao has no MaxLength here, while FatBelrorixLogResultadoModel limits it to one
        /// character.
        /// </summary>
        [JsonProperty("situacao")]
        public string Situacao { get; set; }
    }
}
