/*
 * Maps one service line of an Obvavex order from JSON, with the same atualizacao, dealer, chassi
 * and string ordem_nu keys that PecaOrdemServicoModel uses for parts.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class ServicoModel
    {
        [JsonProperty("atualizacao")]
        public DateTime Atualizacao { get; set; }
        [JsonProperty("dealer_code")]
        public string NumeroDN { get; set; }
        [JsonProperty("dealer_cnpj")]
        public string CNPJ { get; set; }
        [JsonProperty("chassi")]
        public string Chassi { get; set; }
        [JsonProperty("apontamento")]
        public string Apontamento { get; set; }
        [JsonProperty("ordem_nu")]
        public string NroOS { get; set; }
        [JsonProperty("servico_id")]
        public string ServicoId { get; set; }
        [JsonProperty("servico_nm")]
        public string Descricao { get; set; }
        [JsonProperty("situacao")]
        public string Situacao { get; set; }
        /// <summary>
        /// TMO, standard value and discount are doubles, and each becomes 0 when its key is absent.
        /// </summary>
        [JsonProperty("tmo")]
        public double TMO { get; set; }
        [JsonProperty("valor_padrao")]
        public double ValorPadrao { get; set; }
        [JsonProperty("desconto")]
        public double Desconto { get; set; }
    }
}
