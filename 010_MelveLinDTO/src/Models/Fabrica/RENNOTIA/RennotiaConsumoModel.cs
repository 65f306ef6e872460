/*
 * Shapes for reading a list of proposal situations from a JSON response and storing them as rows.
 * RennotiaSituacaoPropostaRetorno holds the response-level status code, process status and item
 * list. Each RennotiaSituacaoPropostaModel item pairs a JSON field name with a table column name.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaSituacaoPropostaRetorno
    {
        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }

        [JsonPropertyName("processStatus")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public List<RennotiaSituacaoPropostaModel> Itens { get; set; }
    }

    public class RennotiaSituacaoPropostaModel
    {
        [JsonPropertyName("cr093SituacaoPropostaId")]
        [Column("ID_SITUACAO_PROPOSTA")]
        public string IdSituacaoProposta { get; set; }

        /// <summary>
        /// Empresa, Revenda and DataImportacao carry a column name but no JSON name, unlike the
        /// fields read from the response.
        /// </summary>
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [JsonPropertyName("statusCode")]
        [Column("SITUACAO")]
        public string Situacao { get; set; }

        [JsonPropertyName("cr093SituacaoProposta")]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [JsonPropertyName("cr093Indice")]
        [Column("INDICE")]
        public string Indice { get; set; }

        /// <summary>
        /// Nullable, so a missing or null createdOn leaves it null rather than DateTime.MinValue.
        /// </summary>
        [JsonPropertyName("createdOn")]
        [Column("DATA_CRIACAO")]
        public DateTime? DataCriacao { get; set; }

        [Column("DATA_IMPORTACAO")]
        public DateTime? DataImportacao { get; set; }
    }


}
