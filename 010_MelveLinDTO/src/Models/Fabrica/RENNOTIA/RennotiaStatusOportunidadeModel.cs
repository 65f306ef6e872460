/*
 * Models for reading a list of opportunity statuses from a JSON response and mapping each entry to
 * table columns. StatusOportunidadeRetorno holds the response-level status fields and the list.
 * RennotiaStatusOportunidadeModel pairs each item's JSON field names with column names.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class StatusOportunidadeRetorno
    {
        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }

        [JsonPropertyName("processStatus")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public List<RennotiaStatusOportunidadeModel> StatusOportunidade { get; set; }
    }
    public class RennotiaStatusOportunidadeModel
    {
        [JsonPropertyName("cr093StatusOportunidadesId")]
        [Column("ID_STATUS_OPORTUNIDADE")]
        public string IdStatusOportunidade { get; set; }
        
        /// <summary>
        /// Empresa, Revenda and DataImportacao have a column name but no JSON name, so they lie
        /// outside the named response fields.
        /// </summary>
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// The item-level statusCode feeds Situacao, separately from the wrapper's own statusCode.
        /// </summary>
        [JsonPropertyName("statusCode")]
        [Column("SITUACAO")]
        public string Situacao { get; set; }

        [JsonPropertyName("cr093DescStatus")]
        [Column("DESCRICAO_OPORTUNIDADE")]
        public string DescricaoOportunidade { get; set; }

        /// <summary>
        /// The JSON field cr093NovaColuna feeds CODIGO_OPORTUNIDADE here, while RennotiaTipoUsoModel
        /// maps the same JSON name to DESCRICAO.
        /// </summary>
        [JsonPropertyName("cr093NovaColuna")]
        [Column("CODIGO_OPORTUNIDADE")]
        public string CodigoOportunidade { get; set; }

        /// <summary>
        /// Nullable: a missing or null createdOn leaves it null.
        /// </summary>
        [JsonPropertyName("createdOn")]
        [Column("DATA_CRIACAO")]
        public DateTime? DataCriacao { get; set; }

        [Column("DATA_IMPORTACAO")]
        public DateTime? DataImportacao { get; set; }
    }
}
