/*
 * Flat JSON model for a Suframa reply. It holds a success flag and message, then registration data
 * such as CNPJ, state and Suframa registrations, address, contact and status fields. Every value
 * besides Success is a string, so numbers and dates arrive as raw text with no parsing or format
 * check. NullValueHandling.Ignore leaves absent or null fields null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class Suframa
    {
        /// <summary>
        /// A missing or null success leaves this null, which is distinct from false.
        /// </summary>
        [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Success { get; set; }

        [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        /// <summary>
        /// Kept as a string, so any punctuation or leading zeros in the CNPJ come through
        /// unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "cnpj", NullValueHandling = NullValueHandling.Ignore)]
        public string Cnpj { get; set; }

        [JsonProperty(PropertyName = "inscricaoEstadual", NullValueHandling = NullValueHandling.Ignore)]
        public string InscricaoEstadual { get; set; }

        /// <summary>
        /// InscricaoSuframa holds one value and InscricoesSuframa holds a list. They map separate
        /// JSON keys, and nothing keeps them consistent.
        /// </summary>
        [JsonProperty(PropertyName = "inscricaoSuframa", NullValueHandling = NullValueHandling.Ignore)]
        public string InscricaoSuframa { get; set; }

        [JsonProperty(PropertyName = "inscricoesSuframa", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> InscricoesSuframa { get; set; }

        [JsonProperty(PropertyName = "razaoSocial", NullValueHandling = NullValueHandling.Ignore)]
        public string RazaoSocial { get; set; }

        [JsonProperty(PropertyName = "logradouro", NullValueHandling = NullValueHandling.Ignore)]
        public string Logradouro { get; set; }

        [JsonProperty(PropertyName = "numero", NullValueHandling = NullValueHandling.Ignore)]
        public string Numero { get; set; }

        [JsonProperty(PropertyName = "complemento", NullValueHandling = NullValueHandling.Ignore)]
        public string Complemento { get; set; }

        [JsonProperty(PropertyName = "bairro", NullValueHandling = NullValueHandling.Ignore)]
        public string Bairro { get; set; }

        /// <summary>
        /// CEP as text keeps the leading zeros that a numeric type would drop.
        /// </summary>
        [JsonProperty(PropertyName = "cep", NullValueHandling = NullValueHandling.Ignore)]
        public string Cep { get; set; }

        [JsonProperty(PropertyName = "cidade", NullValueHandling = NullValueHandling.Ignore)]
        public string Cidade { get; set; }

        [JsonProperty(PropertyName = "estado", NullValueHandling = NullValueHandling.Ignore)]
        public string Estado { get; set; }

        [JsonProperty(PropertyName = "telefone", NullValueHandling = NullValueHandling.Ignore)]
        public string Telefone { get; set; }

        [JsonProperty(PropertyName = "enderecoEletronico", NullValueHandling = NullValueHandling.Ignore)]
        public string EnderecoEletronico { get; set; }

        [JsonProperty(PropertyName = "atividadeEconomica", NullValueHandling = NullValueHandling.Ignore)]
        public string AtividadeEconomica { get; set; }

        [JsonProperty(PropertyName = "tipoIncentivo", NullValueHandling = NullValueHandling.Ignore)]
        public string TipoIncentivo { get; set; }

        [JsonProperty(PropertyName = "situacaoCadastral", NullValueHandling = NullValueHandling.Ignore)]
        public string SituacaoCadastral { get; set; }

        /// <summary>
        /// DataValidade, DataInscricao and DataConsulta stay strings, so their format is whatever
        /// the JSON holds. Comparing them as dates needs parsing first.
        /// </summary>
        [JsonProperty(PropertyName = "dataValidade", NullValueHandling = NullValueHandling.Ignore)]
        public string DataValidade { get; set; }

        /// <summary>
        /// IsentaTSA is text, not a bool, so its values pass through exactly as received.
        /// </summary>
        [JsonProperty(PropertyName = "isentaTSA", NullValueHandling = NullValueHandling.Ignore)]
        public string IsentaTSA { get; set; }

        [JsonProperty(PropertyName = "dataInscricao", NullValueHandling = NullValueHandling.Ignore)]
        public string DataInscricao { get; set; }

        [JsonProperty(PropertyName = "dataConsulta", NullValueHandling = NullValueHandling.Ignore)]
        public string DataConsulta { get; set; }
        
    }
}
