/*
 * A paged result with a page index, a page size, a long Count and the product list. JsonProperty
 * pins each key's exact name for Newtonsoft.
 */
using MelveLin.DTO.Models.Tordavo;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraProdutoResponse  
    {
        [JsonProperty("PageIndex")]
        public int PageIndex { get; set; }
        [JsonProperty("PageSize")]
        public int PageSize { get; set; }
        [JsonProperty("Count")]
        public long Count { get; set; }
        [JsonProperty("Produtos")]
        public List<TordavoProduto> Produtos { get; set; }
    }
}
