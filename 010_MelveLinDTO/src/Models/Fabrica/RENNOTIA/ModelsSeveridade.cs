using System;
using System.Collections.Generic;
using MelveLin.Utils;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaSeveridadeRetorno
{
    [JsonPropertyName("statusCode")]
    public string StatusCode { get; set; }

    [JsonPropertyName("processStatus")]
    public string Status { get; set; }

    /// <summary>
    /// This is null when the payload has no "response" member.
    /// </summary>
    [JsonPropertyName("response")]
    public List<RennotiaSeveridadeModel> Itens { get; set; }
}

public class RennotiaSeveridadeModel
{

    /// <summary>
    ///     Código CN que é usado na integração
    ///     <key>ID_SEVERIDADE</key>
    ///     <type>string</type>
    ///     <length></length>
    ///     <index>prIdSeveridade</index>
    ///     <nullable>false</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [JsonPropertyName("cr093SeveridadeId")]
    [Column("ID_SEVERIDADE")]
    public string IdSeveridade { get; set; }

    /// <summary>
    ///     <key>EMPRESA</key>
    ///     <type>int</type>
    ///     <length></length>
    ///     <index></index>
    ///     <nullable>false</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    ///     <key>REVENDA</key>
    ///     <type>int</type>
    ///     <length></length>
    ///     <index></index>
    ///     <nullable>false</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [Column("REVENDA")]
    public int Revenda { get; set; }

    /// <summary>
    ///     <key>SITUACAO</key>
    ///     <type>int</type>
    ///     <length></length>
    ///     <index></index>
    ///     <nullable>false</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [JsonPropertyName("statusCode")]
    [Column("SITUACAO")]
    public string Situacao { get; set; }

    /// <summary>
    ///     <key>DESCRICAO</key>
    ///     <type>string</type>
    ///     <length></length>
    ///     <index></index>
    ///     <nullable>false</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [JsonPropertyName("cr093NovaColuna")]
    [Column("DESCRICAO")]
    public string Descricao { get; set; }

    /// <summary>
    ///     <key>DATA_CRIACAO</key>
    ///     <type>DateTime?</type>
    ///     <length></length>
    ///     <index></index>
    ///     <nullable>true</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [JsonPropertyName("createdOn")]
    [Column("DATA_CRIACAO")]
    public DateTime? DataCriacao { get; set; }

    /// <summary>
    ///     <key>DATA_IMPORTACAO</key>
    ///     <type>DateTime?</type>
    ///     <length></length>
    ///     <index></index>
    ///     <nullable>true</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [Column("DATA_IMPORTACAO")]
    public DateTime? DataImportacao { get; set; }
}
