/*
 * Models for reading a list of TipoUso entries from a JSON response into column-mapped rows.
 * RennotiaUtilizacaoModel is a validated code/description pair with no JSON or column mapping.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaTipoUsoRetorno
    {
        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }

        [JsonPropertyName("processStatus")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public List<RennotiaTipoUsoModel> Itens { get; set; }
    }

    public class RennotiaTipoUsoModel
    {
        [JsonPropertyName("cr093TipoDeUsoId")]
        [Column("ID_TIPO_USO")]
        public string IdTipoUso { get; set; }

        /// <summary>
        /// Empresa, Revenda and DataImportacao carry column names but no JSON name, unlike the
        /// fields read from the response.
        /// </summary>
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        public int Revenda { get; set; }

        [JsonPropertyName("statusCode")]
        [Column("SITUACAO")]
        public string Situacao { get; set; }

        /// <summary>
        /// The JSON field cr093NovaColuna maps to DESCRICAO here but to CODIGO_OPORTUNIDADE in
        /// RennotiaStatusOportunidadeModel.
        /// </summary>
        [JsonPropertyName("cr093NovaColuna")]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Nullable, so a missing createdOn stays null.
        /// </summary>
        [JsonPropertyName("createdOn")]
        [Column("DATA_CRIACAO")]
        public DateTime? DataCriacao { get; set; }

        [Column("DATA_IMPORTACAO")]
        public DateTime? DataImportacao { get; set; }
    }

    /// <summary>
    /// Both fields are required, so null, empty or white-space values fail. The length limits
    /// reject a Utilizacao over 4 characters or a DesUtilizacao over 40.
    /// </summary>
    public class RennotiaUtilizacaoModel
    {
        /// <summary>
        /// Utilizacao, CHARACTER(4)
        /// Required
        /// MaxLength(4)
        /// </summary>
        [Required]
        [MaxLength(4)]
        public string Utilizacao { get; set; }

        /// <summary>
        /// DesUtilizacao, VARCHAR(40)
        /// Required
        /// MaxLength(40)
        /// </summary>
        [Required]
        [MaxLength(40)]
        public string DesUtilizacao { get; set; }
    }
}
