/*
 * Maps a JSON list response about vehicle records onto rows tagged with column names.
 * RennotiaAltVeicularRetorno is the envelope: a status code, a process status and the item list
 * under "response". Each RennotiaAltVeicularModel uses System.Text.Json names to read the feed and
 * MelveLin.Utils Column attributes for storage. FamiliaSerie and SerieVeiculo are string views
 * over the Guid Id inside the nested Familia and Serie objects, which come from JSON. The views
 * let that Id be stored and reloaded as plain text.
 */
using MelveLin.Utils;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaAltVeicularRetorno
{
    [JsonPropertyName("statusCode")]
    public string StatusCode { get; set; }

    [JsonPropertyName("processStatus")]
    public string Status { get; set; }

    [JsonPropertyName("response")]
    public List<RennotiaAltVeicularModel> Itens { get; set; }
}

public class RennotiaAltVeicularModel
{
    [JsonPropertyName("smModulemarketingCampaignsPeopleCTTId")]
    [Column("ID_ALT_VEICULAR")]
    public string IdAltVeicular { get; set; }

    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Column("REVENDA")]
    public int Revenda { get; set; }

    [JsonPropertyName("statusCode")]
    [Column("SITUACAO")]
    public string Situacao { get; set; }

    [JsonPropertyName("smName")]
    [Column("DESCRICAO")]
    public string Descricao { get; set; }

    /// <summary>
    /// The getter returns null only when Familia is null. The setter creates Familia when needed
    /// and parses the text with new Guid(string), which throws on malformed input. A blank value
    /// stores Guid.Empty, so the getter afterwards returns that Guid's text and not null.
    /// </summary>
    [Column("FAMILIA_SERIE")]
    public string FamiliaSerie
    {
        get => Familia?.Id.ToString();
        set
        {
            if (Familia == null)
                Familia = new();
            if (!String.IsNullOrWhiteSpace(value))
                Familia.Id = new(value);
            else
                Familia.Id = Guid.Empty;
        }
    }

    /// <summary>
    /// Follows the same rules as FamiliaSerie, applied to Serie.
    /// </summary>
    [Column("SERIE_VEICULO")]
    public string SerieVeiculo
    {
        get => Serie?.Id.ToString();
        set
        {
            if (Serie == null)
                Serie = new();
            if (!String.IsNullOrWhiteSpace(value))
                Serie.Id = new(value);
            else
                Serie.Id = Guid.Empty;
        }
    }

    [JsonPropertyName("createdOn")]
    [Column("DATA_CRIACAO")]
    public DateTime? DataCriacao { get; set; }

    /// <summary>
    /// Has no JSON name attribute, so only a JSON property matching the C# name would fill it.
    /// </summary>
    [Column("DATA_IMPORTACAO")]
    public DateTime? DataImportacao { get; set; }

    [JsonPropertyName("familyId")]
    public AltVeicularCampo Familia { get; set; }

    [JsonPropertyName("serieId")]
    public AltVeicularCampo Serie { get; set; }

}
public class AltVeicularCampo
{
    [JsonPropertyName("id")]
    public Guid Id { get; set; }

    [JsonPropertyName("name")]
    public string Nome { get; set; }
}
