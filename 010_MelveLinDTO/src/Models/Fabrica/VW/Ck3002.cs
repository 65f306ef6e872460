/*
 * Holds an address-and-contacts record for Newtonsoft.Json in which only four strings and three
 * lists (telefones, emails, ck3003) cross the JSON boundary. Every other property is JsonIgnore,
 * so it is never written and stays at its default after deserialization. Nested Ck3003 entries
 * carry the item data.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class Ck3002
    {
        [JsonProperty("bairro")]
        public string Bairro { get; set; }
        /// <summary>
        /// The JSON key "cidade" differs from the property name Municipio, so the attribute alone
        /// keeps existing payloads mapped.
        /// </summary>
        [JsonProperty("cidade")]
        public string Municipio { get; set; }
        [JsonProperty("uf")]
        public string Uf { get; set; }
        [JsonProperty("cep")]
        public string Cep { get; set; }
        /// <summary>
        /// These separate contact and authorization fields are in-memory only; the serialized
        /// contact data lives solely in ListaTelefones and ListaEmail.
        /// </summary>
        [JsonIgnore]
        public string EmailPessoal { get; set; }
        [JsonIgnore]
        public string AutorizaPesquisaEmailPes { get; set; }
        [JsonIgnore]
        public string AutorizaContatoEmailPes { get; set; }
        [JsonIgnore]
        public string EmailTrabalho { get; set; }
        [JsonIgnore]
        public string AutorizaPesquisaEmailTrab { get; set; }
        [JsonIgnore]
        public string AutorizaContatoEmailTrab { get; set; }
        [JsonIgnore]
        public string TelefoneCelular { get; set; }
        [JsonIgnore]
        public string AutorizaPesquisaCelular { get; set; }
        [JsonIgnore]
        public string AutorizaContatoCelular { get; set; }
        [JsonIgnore]
        public string TelefoneComercial { get; set; }
        [JsonIgnore]
        public string AutorizaPesquisaTelComer { get; set; }
        [JsonIgnore]
        public string AutorizaContatoTelComer { get; set; }
        [JsonIgnore]
        public string TelefoneResidencial { get; set; }
        [JsonProperty("telefones")]
        public List<TeltaRaTelefoneModel> ListaTelefones { get; set; }
        /// <summary>
        /// As a non-nullable int, it reads 0 until set.
        /// </summary>
        [JsonIgnore]
        public int ContatoPreferencia { get; set; }
        [JsonProperty("emails")]
        public List<TeltaRaEmailModel> ListaEmail { get; set; }
        [JsonProperty("ck3003")]
        public List<Ck3003> ListaCk3003 { get; set; }
        [JsonIgnore]
        public string AutorizaPesquisaTelRes { get; set; }
        [JsonIgnore]
        public string AutorizaContatoTelRes { get; set; }
    }
}
