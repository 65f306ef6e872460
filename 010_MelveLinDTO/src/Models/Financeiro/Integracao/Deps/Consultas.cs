/*
 * Describes a query-history reply: counts of queries in day ranges, a per-date list of Detalhe
 * entries, and success, error and message fields in the same object. All members are nullable and
 * skip nulls, so a failed reply can fill only the status fields while the counts and the list stay
 * null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// Each count is an int?, so null means the key was not sent, which is not the same as a reported
/// count of zero; check HasValue before adding ranges together. Success comes from the key success,
/// and Erro and Message are separate keys read independently.
/// </summary>
public class Consultas
{
    // Contagem Ultimos 15 Dias
    [JsonProperty(PropertyName = "contagemUltimos15Dias", NullValueHandling = NullValueHandling.Ignore)]
    public int? ContagemUltimos15Dias { get; set; }

    // Contagem Ultimos 30 Dias
    [JsonProperty(PropertyName = "contagemUltimos30Dias", NullValueHandling = NullValueHandling.Ignore)]
    public int? ContagemUltimos30Dias { get; set; }

    // Contagem Ultimos 31 a 60 Dias
    [JsonProperty(PropertyName = "contagemUltimos31a60Dias", NullValueHandling = NullValueHandling.Ignore)]
    public int? ContagemUltimos31a60Dias { get; set; }

    // Contagem Ultimos 61 a 90 Dias
    [JsonProperty(PropertyName = "contagemUltimos61a90Dias", NullValueHandling = NullValueHandling.Ignore)]
    public int? ContagemUltimos61a90Dias { get; set; }

    // Contagem 90 Dias mais
    [JsonProperty(PropertyName = "contagem90DiasMais", NullValueHandling = NullValueHandling.Ignore)]
    public int? Contagem90DiasMais { get; set; }

    // Detalhes
    [JsonProperty(PropertyName = "detalhes", NullValueHandling = NullValueHandling.Ignore)]
    public List<Detalhe>? Detalhes { get; set; }

    // Sucesso
    [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Success { get; set; }

    // Erro
    [JsonProperty(PropertyName = "erro", NullValueHandling = NullValueHandling.Ignore)]
    public string? Erro { get; set; }

    // Message
    [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
    public string? Message { get; set; }
}
