/*
 * Maps one part line of an Obvavex service order from JSON and repeats the order's dealer, chassi
 * and ordem_nu keys so the line can be matched to its order. Unlike OrdemServicoModel, it holds
 * ordem_nu and requisicao as strings.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class PecaOrdemServicoModel
    {
        [JsonProperty("atualizacao")]
        public DateTime Atualizacao { get; set; }
        [JsonProperty("dealer_code")]
        public string NumeroDN { get; set; }
        [JsonProperty("dealer_cnpj")]
        public string CNPJ { get; set; }
        [JsonProperty("chassi")]
        public string Chassi { get; set; }
        [JsonProperty("ordem_nu")]
        public string NroOS { get; set; }
        [JsonProperty("requisicao")]
        public string Requisicao { get; set; }
        [JsonProperty("produto_id")]
        public string ProdutoId { get; set; }
        [JsonProperty("produto_nm")]
        public string ProdutoNm { get; set; }
        [JsonProperty("situacao")]
        public string Situacao { get; set; }
        /// <summary>
        /// Quantity, unit price and discount are doubles and default to 0 when their keys are
        /// absent.
        /// </summary>
        [JsonProperty("quantidade")]
        public double Quantidade { get; set; }
        [JsonProperty("unitario")]
        public double ValUnitario { get; set; }
        [JsonProperty("desconto")]
        public double Desconto { get; set; }
        /// <summary>
        /// This property has no JsonProperty, so Newtonsoft binds it by its own name. The
        /// snake_case keys in the feed never fill it, and it stays DateTime.MinValue unless code
        /// sets it.
        /// </summary>
        public DateTime DataRequisicao { get; set; }
    }
}
