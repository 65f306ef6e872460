using System;
using System.Collections.Generic;
using MelveLin.Utils;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaSegMercadoRetorno
{
    /// <summary>
    /// Deserialised from the integration service's response. StatusCode and Status describe the
    /// call as a whole, and Itens carries one row per market segment.
    /// </summary>
    [JsonPropertyName("statusCode")]
    public string StatusCode { get; set; }

    [JsonPropertyName("processStatus")]
    public string Status { get; set; }

    /// <summary>
    /// This is null when the payload has no "response" member, so callers must check it before
    /// iterating.
    /// </summary>
    [JsonPropertyName("response")]
    public List<RennotiaSegMercadoModel> Itens { get; set; }
}

public class RennotiaSegMercadoModel
{

    /// <summary>
    ///     Código CN que é usado na integração
    ///     <key>ID_SEG_MERCADO</key>
    ///     <type>string</type>
    ///     <length></length>
    ///     <index>prIdSegMercado</index>
    ///     <nullable>false</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [JsonPropertyName("cr093SegmentoDeMercadoId")]
    [Column("ID_SEG_MERCADO")]
    public string IdSegMercado { get; set; }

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
