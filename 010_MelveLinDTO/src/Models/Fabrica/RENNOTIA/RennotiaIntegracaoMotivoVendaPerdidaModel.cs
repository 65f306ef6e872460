/*
 * Maps a lost-sale-reason API response to table rows. The Retorno wrapper takes a status code, a
 * process status and a response list. Each item binds JSON names through System.Text.Json and
 * database columns through Column.
 */
using MelveLin.Utils;
using System;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaMotVendaPerdidaRetorno
    {
        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }
        [JsonPropertyName("processStatus")]
        public string Status { get; set; }
        [JsonPropertyName("response")]
        public System.Collections.Generic.List<RennotiaMotVendaPerdidaModel> Itens { get; set; }
    }
    public class RennotiaMotVendaPerdidaModel
    {
        [JsonPropertyName("smModuleMarketingLostSalesReasonsId")]
        [Column("ID_MOT_VENDA_PERDIDA")]
        public string IdMotVendaPerdida { get; set; }
        /// <summary>
        /// Empresa, Revenda and DataImportacao carry only Column, so in JSON they bind only to
        /// properties named like the C# members.
        /// </summary>
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// The item's own statusCode fills Situacao and is kept apart from the wrapper's
        /// statusCode.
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
