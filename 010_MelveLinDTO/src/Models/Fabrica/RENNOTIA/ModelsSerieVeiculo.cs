/*
 * Maps the JSON answer of the vehicle-series integration onto rows of the series table.
 * SerieVeiculoRetorno is the envelope, with statusCode, processStatus and the response list, and
 * each RennotiaSerieVeiculoModel pairs JSON names with column names. The series family arrives as
 * a nested object under smFamilyId and is held in Familia. FamiliaSerie flattens that object to
 * the Guid text stored in FAMILIA_SERIE, and creates Familia on write when it is missing. Empresa,
 * Revenda, DataImportacao and FamiliaSerie have no JsonPropertyName, so System.Text.Json matches
 * them by their own property names.
 */
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class SerieVeiculoRetorno
{
    [JsonPropertyName("statusCode")]
    public string StatusCode { get; set; }

    [JsonPropertyName("processStatus")]
    public string Status { get; set; }

    /// <summary>
    /// Stays null when the JSON has no response property, because nothing initialises the list.
    /// </summary>
    [JsonPropertyName("response")]
    public List<RennotiaSerieVeiculoModel> SerieVeiculo { get; set; }
}

public class RennotiaSerieVeiculoModel
{

    /// <summary>
    ///     Código CN que é usado na integração
    ///     <key>ID_SERIE_VEICULO</key>
    ///     <type>string</type>
    ///     <length></length>
    ///     <index>prIdSeveridade</index>
    ///     <nullable>false</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [JsonPropertyName("smModuleProductsAutomotiveSeriesId")]
    [Column("ID_SERIE_VEICULO")]
    public string IdSerieVeiculo { get; set; }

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
    ///     <key>NOME_SERIE</key>
    ///     <type>string</type>
    ///     <length></length>
    ///     <index></index>
    ///     <nullable>false</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [JsonPropertyName("smName")]
    [Column("NOME_SERIE")]
    public string NomeSerie { get; set; }

    /// <summary>
    /// Column view of Familia: it reads and writes only Familia.Id and leaves Nome untouched.
    /// </summary>
    [Column("FAMILIA_SERIE")]
    public string FamiliaSerie
    {
        // Returns null when Familia is unset. Otherwise it returns the Guid in its default
        // hyphenated form, a 36-character string.
        get => Familia?.Id.ToString();
        set
        {
            // Writing the column first makes sure Familia exists, so a row filled from the table
            // without JSON still gets a nested object to hold the id.
            if (Familia == null)
                Familia = new SerieVeiculoRennotiaCampo();

            // Non-blank text is parsed as a Guid, and text that is not a Guid throws
            // FormatException. Null, empty or whitespace stores Guid.Empty, so afterwards the
            // getter returns Guid.Empty's text, not null.
            if (!string.IsNullOrWhiteSpace(value))
                Familia.Id = new Guid(value);
            else
                Familia.Id = Guid.Empty;
        }
    }

    /// <summary>
    ///     <key>DATA_CRIACAO</key>
    ///     <type>DateTime?</type>
    ///     <length></length>
    ///     <index></index>
    ///     <nullable>true</nullable>
    ///     <calculatedField>false</calculatedField>
    /// </summary>
    [Column("DATA_CRIACAO")]
    [JsonPropertyName("createdOn")]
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

    /// <summary>
    /// Bound to the nested JSON object, whose id and name fill SerieVeiculoRennotiaCampo.
    /// FamiliaSerie reads and writes through this same instance.
    /// </summary>
    [JsonPropertyName("smFamilyId")]
    public SerieVeiculoRennotiaCampo Familia { get; set; }
}

/// <summary>
/// Id is a Guid, so a JSON id that is not valid Guid text makes deserialization fail instead of
/// storing a string.
/// </summary>
public class SerieVeiculoRennotiaCampo
{
    [JsonPropertyName("id")]
    public Guid Id { get; set; }

    [JsonPropertyName("name")]
    public string Nome { get; set; }
}
