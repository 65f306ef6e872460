/*
 * Maps a JSON list of client vehicles onto objects that also carry database column names. The
 * wrapper holds the status fields and puts the items under "response". Each item nests its client
 * and its model as id/name objects, and string properties expose those ids as text for the
 * columns. Writing a string id creates the nested object when it is missing, so the id can be
 * filled from a column before any JSON is read.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

[Serializable]
public class RennotiaVeiculoClienteRetorno
{
    [JsonPropertyName("statusCode")]
    public string StatusCode { get; set; }
    [JsonPropertyName("processStatus")]
    public string Status { get; set; }
    [JsonPropertyName("response")]
    public List<RennotiaVeiculoClienteModel> Itens { get; set; }
}

[Serializable]
public class RennotiaVeiculoClienteModel
{
    [JsonPropertyName("smClientVehicleId")]
    [Column("ID_VEICULO_CLIENTE")]
    public string IdVeiculoCliente { get; set; }
    [Column("EMPRESA")]
    public int Empresa { get; set; }
    [Column("REVENDA")]
    public int Revenda { get; set; }
    [JsonPropertyName("statusCode")]
    [Column("SITUACAO")]
    public string Situacao { get; set; }
    [Column("ID_CLIENTE_RENNOTIA")]
    public string IdClienteRennotia
    {
        // Yields null when there is no client object, and otherwise the Guid in hyphenated form.
        get { return Cliente?.Id.ToString(); }
        // An empty or whitespace value stores Guid.Empty rather than null, so the getter then
        // returns all zeros. Text that is not a Guid makes the Guid constructor throw a
        // FormatException. The client name is never changed here.
        set
        {
            Cliente ??= new VeiculoClienteCampo();
            if (!string.IsNullOrWhiteSpace(value))
                Cliente.Id = new Guid(value);
            else
                Cliente.Id = new Guid();
        }
    }
    /// <summary>
    /// This works like IdClienteRennotia but on the model object from smModelId.
    /// </summary>
    [Column("SERIE_VEICULO")]
    public string SerieVeiculo
    {
        get { return Serie?.Id.ToString(); }
        set
        {
            Serie ??= new VeiculoClienteCampo();
            if (!string.IsNullOrWhiteSpace(value))
                Serie.Id = new Guid(value);
            else
                Serie.Id = new Guid();
        }
    }
    [JsonPropertyName("createdOn")]
    [Column("DATA_CRIACAO")]
    public DateTime? DataCriacao { get; set; }
    [Column("DATA_IMPORTACAO")]
    public DateTime? DataImportacao { get; set; }
    [JsonPropertyName("smClientId")]
    public VeiculoClienteCampo Cliente { get; set; }
    [JsonPropertyName("smModelId")]
    public VeiculoClienteCampo Serie { get; set; }
}

[Serializable]
public class VeiculoClienteCampo
{
    [JsonPropertyName("id")]
    public Guid Id { get; set; }
    [JsonPropertyName("name")]
    public string Nome { get; set; }
}
