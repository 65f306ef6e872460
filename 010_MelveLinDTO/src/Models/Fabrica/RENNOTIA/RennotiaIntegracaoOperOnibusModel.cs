/*
 * Maps a bus operating-area API response to table rows. The Retorno wrapper reads a status code, a
 * process status and a response list. Each item is bound by JSON name through System.Text.Json and
 * by column through Column.
 */
using MelveLin.Utils;
using System;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaOperOnibusRetorno
    {
        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }
        [JsonPropertyName("processStatus")]
        public string Status { get; set; }
        [JsonPropertyName("response")]
        public System.Collections.Generic.List<RennotiaOperOnibusModel> Itens { get; set; }
    }
    public class RennotiaOperOnibusModel
    {
        [JsonPropertyName("smAreaOperacionalOnibusId")]
        [Column("ID_OPER_ONIBUS")]
        public string IdOperOnibus { get; set; }
        /// <summary>
        /// Empresa, Revenda and DataImportacao have no JSON name, so in JSON they bind only to
        /// properties named like the C# members.
        /// </summary>
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// The item-level statusCode fills Situacao and is separate from the wrapper's StatusCode.
        /// </summary>
        [JsonPropertyName("statusCode")]
        [Column("SITUACAO")]
        public string Situacao { get; set; }
        [JsonPropertyName("smName")]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [JsonPropertyName("createdOn")]
        [Column("DATA_CRIACAO")]
        public DateTime? DataCriacao { get; set; }
        [Column("DATA_IMPORTACAO")]
        public DateTime? DataImportacao { get; set; }
    }
}
