/*
 * Describes one risk entry as a JSON object with descricao, valor and percentual, read and written
 * through Newtonsoft.Json.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// Has the same shape and keys as RiscoAssumido and RiscoTotal, but it is a separate type, so
/// changing one of them does not change the others.
/// </summary>
public class RiscoIndireto
{
    /// <summary>
    /// Campo descricao
    /// </summary>
    [JsonProperty(PropertyName = "descricao", NullValueHandling = NullValueHandling.Ignore)]
    public string Descricao { get; set; }

    /// <summary>
    /// Campo valor
    /// </summary>
    [JsonProperty(PropertyName = "valor", NullValueHandling = NullValueHandling.Ignore)]
    public double? Valor { get; set; }

    /// <summary>
    /// Campo percentual
    /// </summary>
    [JsonProperty(PropertyName = "percentual", NullValueHandling = NullValueHandling.Ignore)]
    public string Percentual { get; set; }
}
