/*
 * Maps a JSON reply holding a list of implement items onto rows with Column attributes. Each
 * item's id, status, description and creation date come from the reply. Empresa, Revenda and
 * DataImportacao have no JSON name, so the caller or the table fills them.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaImplementoRetorno
    {
        [JsonPropertyName("statusCode")]
        public string? StatusCode { get; set; }
        [JsonPropertyName("processStatus")]
        public string? Status { get; set; }
        [JsonPropertyName("response")]
        public List<RennotiaImplementoModel> Itens { get; set; }
    }

    public class RennotiaImplementoModel
    {
        [JsonPropertyName("cr093ImplementoId")]
        [Column("ID_IMPLEMENTO")]
        public string? IdImplemento { get; set; }
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// The item-level statusCode lands here, apart from the wrapper's StatusCode, which uses
        /// the same JSON name one level up.
        /// </summary>
        [JsonPropertyName("statusCode")]
        [Column("SITUACAO")]
        public string Situacao { get; set; }
        [JsonPropertyName("cr093NovaColuna")]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [JsonPropertyName("createdOn")]
        [Column("DATA_CRIACAO")]
        public DateTime? DataCriacao { get; set; }
        [Column("DATA_IMPORTACAO")]
        public DateTime? DataImportacao { get; set; }
    }
}
