/*
 * Holds one classification result that Newtonsoft.Json reads from or writes to JSON: a class
 * label, a suggested limit, a validity date, a score, a policy id and name, an average ticket and
 * a size. Every property is nullable and skips nulls, so a key absent from the input stays null
 * and null properties are left out when the object is serialized.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// The label property is named ClassificacaoCampo because C# forbids a member named like its
/// enclosing type, while the JSON key stays classificacao. Validade is a DateTime?, so a value
/// under validade that cannot be read as a date makes deserialization fail.
/// </summary>
public class Classificacao
{
    // Classificação
    [JsonProperty(PropertyName = "classificacao", NullValueHandling = NullValueHandling.Ignore)]
    public string? ClassificacaoCampo { get; set; }

    // Limite Sugerido
    [JsonProperty(PropertyName = "limiteSugerido", NullValueHandling = NullValueHandling.Ignore)]
    public double? LimiteSugerido { get; set; }

    // Validade
    [JsonProperty(PropertyName = "validade", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? Validade { get; set; }

    // Pontuação Atingida
    [JsonProperty(PropertyName = "pontuacaoAtingida", NullValueHandling = NullValueHandling.Ignore)]
    public double? PontuacaoAtingida { get; set; }

    // Política Id
    [JsonProperty(PropertyName = "politicaId", NullValueHandling = NullValueHandling.Ignore)]
    public string? PoliticaId { get; set; }

    // Política
    [JsonProperty(PropertyName = "politica", NullValueHandling = NullValueHandling.Ignore)]
    public string? Politica { get; set; }

    // Ticket Médio
    [JsonProperty(PropertyName = "ticketMedio", NullValueHandling = NullValueHandling.Ignore)]
    public double? TicketMedio { get; set; }

    // Porte
    [JsonProperty(PropertyName = "porte", NullValueHandling = NullValueHandling.Ignore)]
    public string? Porte { get; set; }
}
