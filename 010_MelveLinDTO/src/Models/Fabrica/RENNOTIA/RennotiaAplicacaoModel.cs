/*
 * Maps a JSON list response of application records onto rows tagged with column names.
 * RennotiaAplicacaoRetorno is the envelope with the status code, process status and items under
 * "response". Each RennotiaAplicacaoModel pairs System.Text.Json names with Column attributes.
 * Empresa, Revenda and DataImportacao have no JSON name, so they are meant to be filled locally.
 */
using MelveLin.Utils;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaAplicacaoRetorno
{
    [JsonPropertyName("statusCode")]
    public string StatusCode { get; set; }

    [JsonPropertyName("processStatus")]
    public string Status { get; set; }

    [JsonPropertyName("response")]
    public List<RennotiaAplicacaoModel> Itens { get; set; }
}

public class RennotiaAplicacaoModel
{
    [JsonPropertyName("smModuleMarketingSalesProfileSegmentId")]
    [Column("ID_APLICACAO")]
    public string IdAplicacao { get; set; }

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

    [JsonPropertyName("createdOn")]
    [Column("DATA_CRIACAO")]
    public DateTime? DataCriacao { get; set; }

    [Column("DATA_IMPORTACAO")]
    public DateTime? DataImportacao { get; set; }
}
