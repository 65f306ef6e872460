/*
 * Wraps a result with a success flag and a message, plus two nested objects for
 * vencimentosConsolidados and vencimentoPorModalidade, serialized with Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// Success is a nullable bool, so an absent flag reads as null and not false. The nested sections
/// stay null when their keys are missing, so callers should check Success and each section before
/// reading further.
/// </summary>
public class Scr
{
    /// <summary>
    /// Campo success
    /// </summary>
    [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Success { get; set; }

    /// <summary>
    /// Campo message
    /// </summary>
    [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
    public string Message { get; set; }

    /// <summary>
    /// Campo vencimentosConsolidados
    /// </summary>
    [JsonProperty(PropertyName = "vencimentosConsolidados", NullValueHandling = NullValueHandling.Ignore)]
    public VencimentosConsolidados VencimentosConsolidados { get; set; }

    /// <summary>
    /// Campo vencimentoPorModalidade
    /// </summary>
    [JsonProperty(PropertyName = "vencimentoPorModalidade", NullValueHandling = NullValueHandling.Ignore)]
    public VencimentoPorModalidade VencimentoPorModalidade { get; set; }
}
