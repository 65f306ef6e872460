using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Geral.Fabrica
{
    /// <summary>
    /// CK3 header: one parts-counter invoice (FAT_MOVIMENTO_CAPA) with its customer, as the
    /// Autoservice CK3 query selects it. The JsonIgnore fields are the local keys of the note.
    /// </summary>
    public class Ck3001
    {
        [JsonProperty("numero_do_dn")]
        public string NumeroDn { get; set; }

        [JsonProperty("numero_da_nota_fiscal")]
        public string NroNotaFiscal { get; set; }

        [JsonProperty("serie_da_nota_fiscal")]
        public string SerieNotaFiscal { get; set; }

        /// <summary>
        /// Read from the processing date; rewritten as ddMMyyyyHHmm before sending.
        /// </summary>
        [JsonProperty("data_e_hora_da_emissao_da_nota_fiscal")]
        public string DtEmissaoNotaFiscal { get; set; }

        [JsonProperty("fonte_pagadora")]
        public string FontePagadora { get; set; }

        [JsonProperty("valor_total_liquido_das_pecas_na_nota_fiscal")]
        public decimal TotalPecas { get; set; }

        [JsonProperty("nome_do_cliente")]
        public string NomeCliente { get; set; }

        /// <summary>
        /// F (pessoa física), J (pessoa jurídica) or E (estrangeiro).
        /// </summary>
        [JsonProperty("indicador")]
        public string Indicador { get; set; }

        [JsonProperty("cpf_cnpj")]
        public string CpfCnpj { get; set; }

        [JsonProperty("endereco")]
        public string Endereco { get; set; }

        [JsonProperty("numero")]
        public string Numero { get; set; }

        [JsonProperty("complemento")]
        public string Complemento { get; set; }

        [JsonIgnore]
        public decimal CodCliente { get; set; }

        [JsonIgnore]
        public int? CodContato { get; set; }

        [JsonIgnore]
        public int? Contador { get; set; }

        [JsonIgnore]
        public string TipoTransacao { get; set; }

        [JsonProperty("ck3002")]
        public MelveLin.DTO.Models.Fabrica.VW.Ck3002 Ck3002 { get; set; }
    }
}
