/*
 * Maps a JSON response onto typed properties through Json.NET key names, with nested types for the
 * activity lists, the "qsa" list and the "billing" block. Absent keys leave strings, lists and
 * Billing null and value-type fields at their defaults. Most fields stay raw strings, so no format
 * is checked here; only "ultima_atualizacao" is parsed, into a DateTime.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class ReceitaWsResponse
    {
        [JsonProperty(PropertyName = "status")]
        public string? Status { get; set; }
        /// <summary>
        /// Non-nullable: when the key is absent this stays DateTime.MinValue, and a JSON null makes
        /// Json.NET throw instead of leaving it empty.
        /// </summary>
        [JsonProperty(PropertyName = "ultima_atualizacao")]
        public DateTime UltimaAtualizacao { get; set; }
        [JsonProperty(PropertyName = "cnpj")]
        public string? Cnpj { get; set; }
        [JsonProperty(PropertyName = "tipo")]
        public string? Tipo { get; set; }
        [JsonProperty(PropertyName = "porte")]
        public string? Porte { get; set; }
        [JsonProperty(PropertyName = "nome")]
        public string? Nome { get; set; }
        [JsonProperty(PropertyName = "fantasia")]
        public string? Fantasia { get; set; }
        /// <summary>
        /// Kept as a string, as are "data_situacao" and "data_situacao_especial", so Json.NET
        /// stores their text without parsing it.
        /// </summary>
        [JsonProperty(PropertyName = "abertura")]
        public string? Abertura { get; set; }
        /// <summary>
        /// Both activity lists share the Atividade shape; a missing key leaves the list null rather
        /// than empty, so callers must check before iterating.
        /// </summary>
        [JsonProperty(PropertyName = "atividade_principal")]
        public List<Atividade>? AtividadePrincipal { get; set; }
        [JsonProperty(PropertyName = "atividades_secundarias")]
        public List<Atividade>? AtividadesSecundarias { get; set; }
        [JsonProperty(PropertyName = "natureza_juridica")]
        public string? NaturezaJuridica { get; set; }
        [JsonProperty(PropertyName = "logradouro")]
        public string? Logradouro { get; set; }
        [JsonProperty(PropertyName = "numero")]
        public string? Numero { get; set; }
        [JsonProperty(PropertyName = "complemento")]
        public string? Complemento { get; set; }
        [JsonProperty(PropertyName = "cep")]
        public string? Cep { get; set; }
        [JsonProperty(PropertyName = "bairro")]
        public string? Bairro { get; set; }
        [JsonProperty(PropertyName = "municipio")]
        public string? Municipio { get; set; }
        [JsonProperty(PropertyName = "uf")]
        public string? Uf { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string? Email { get; set; }        
        [JsonProperty(PropertyName = "telefone")]
        public string? Telefone { get; set; }
        [JsonProperty(PropertyName = "efr")]
        public string? Efr { get; set; }
        [JsonProperty(PropertyName = "situacao")]
        public string? Situacao { get; set; }
        [JsonProperty(PropertyName = "data_situacao")]
        public string? DataSituacao { get; set; }
        [JsonProperty(PropertyName = "motivo_situacao")]
        public string? MotivoSituacao { get; set; }
        [JsonProperty(PropertyName = "situacao_especial")]
        public string? SituacaoEspecial { get; set; }
        [JsonProperty(PropertyName = "data_situacao_especial")]
        public string? DataSituacaoEspecial { get; set; }
        /// <summary>
        /// Also text, so no numeric conversion happens on deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "capital_social")]
        public string? CapitalSocial { get; set; }
        /// <summary>
        /// Property and element type share the name Qsa; in the type argument C# still resolves Qsa
        /// to the class below.
        /// </summary>
        [JsonProperty(PropertyName = "qsa")]
        public List<Qsa>? Qsa { get; set; }
        /// <summary>
        /// Left null when the JSON has no "billing" object.
        /// </summary>
        [JsonProperty(PropertyName = "billing")]
        public Billing? Billing { get; set; }
    }

    /// <summary>
    /// Code and text pair used by both activity lists above.
    /// </summary>
    public class Atividade
    {
        [JsonProperty(PropertyName = "code")]
        public string? Code { get; set; }
        [JsonProperty(PropertyName = "text")]
        public string? Text { get; set; }
    }

    /// <summary>
    /// One entry of the "qsa" array; every field is an optional string.
    /// </summary>
    public class Qsa
    {
        [JsonProperty(PropertyName = "nome")]
        public string? Nome { get; set; }
        [JsonProperty(PropertyName = "qual")]
        public string? Qual { get; set; }
        [JsonProperty(PropertyName = "pais_origem")]
        public string? PaisOrigem { get; set; }
        [JsonProperty(PropertyName = "nome_rep_legal")]
        public string? NomeRepLegal { get; set; }
        [JsonProperty(PropertyName = "qual_rep_legal")]
        public string? QualRepLegal { get; set; }        
    }

    /// <summary>
    /// Both flags are plain bools, so an absent key reads as false, the same as an explicit false.
    /// </summary>
    public class Billing
    {
        [JsonProperty(PropertyName = "free")]
        public bool Free { get; set; }
        [JsonProperty(PropertyName = "database")]
        public bool Database { get; set; }
    }
}
