/*
 * Maps a JSON reply made of statusCode, processStatus and a response list of contact job titles,
 * each with an id and a name, onto objects whose Column attributes name table columns.
 * DataImportacao has no JSON name mapping, unlike the other two fields.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class FuncaoContatoRetorno 
    {
        [JsonPropertyName("statusCode")]
        public string? StatusCode { get; set; }
        [JsonPropertyName("processStatus")]
        public string? Status { get; set; }
        [JsonPropertyName("response")]
        public List<RennotiaFuncaoContatoEntradaModel> FuncaoContato { get; set; }
    }
    public class RennotiaFuncaoContatoEntradaModel
    {
        [JsonPropertyName("smContactJobTitleId")]
        [Column("ID_CONTATO")]
        public string? IdContato { get; set; }
        [JsonPropertyName("smName")]
        [Column("NOME")]
        public string? Nome { get; set; }
        [Column("DATA_IMPORTACAO")]
        public DateTime? DataImportacao { get; set; }
    }
}
