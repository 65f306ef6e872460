/*
 * Maps one item entry to snake_case JSON keys, with quantity required and net total nullable.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class Ck3003
    {
        [JsonProperty("codigo_da_peca")]
        public string NumeroPeca { get; set; }
        [JsonProperty("descricao_da_peca")]
        public string DescricaoPeca { get; set; }
        /// <summary>
        /// Non-nullable, so a JSON null here makes Newtonsoft throw on read.
        /// </summary>
        [JsonProperty("quantidade_da_peca")]
        public decimal QuantidadePeca { get; set; }
        [JsonProperty("valor_total_liquido_da_peca")]
        public decimal? ValorTotalLiquidoPeca { get; set; }
        /// <summary>
        /// Only the list below is serialized; nothing here links it to this string.
        /// </summary>
        [JsonIgnore]
        public string CodPromocional { get; set; }
        [JsonProperty("codigo_promocional")]
        public List<string> CodigoPromocional { get; set; }
    }
}
