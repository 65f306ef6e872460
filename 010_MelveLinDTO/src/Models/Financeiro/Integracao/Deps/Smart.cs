/*
 * Wraps a result with a success flag and a message, together with one classificacao object and
 * three lists: positivas, negativas and todasClassificacoes. It also holds a dadosComplementares
 * object. Each member maps to a fixed JSON key through Newtonsoft.Json. With
 * NullValueHandling.Ignore, null members are omitted on output and JSON nulls are skipped on
 * input.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// The three lists are typed as Positiva, Negativa and TodasClassificaco, and each list is null
/// rather than empty when its key is absent. The same applies to Classificacao and
/// DadosComplementares. Code that iterates these lists or reads these sections has to guard against
/// null first.
/// </summary>
public class Smart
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
    /// Campo classificacao
    /// </summary>
    [JsonProperty(PropertyName = "classificacao", NullValueHandling = NullValueHandling.Ignore)]
    public Classificacao Classificacao { get; set; }

    /// <summary>
    /// Campo positivas
    /// </summary>        
    [JsonProperty(PropertyName = "positivas", NullValueHandling = NullValueHandling.Ignore)]
    public List<Positiva> Positivas { get; set; }

    /// <summary>
    /// Campo negativas
    /// </summary>        
    [JsonProperty(PropertyName = "negativas", NullValueHandling = NullValueHandling.Ignore)]
    public List<Negativa> Negativas { get; set; }

    /// <summary>
    /// Campo todasClassificacoes
    /// </summary>
    [JsonProperty(PropertyName = "todasClassificacoes", NullValueHandling = NullValueHandling.Ignore)]
    public List<TodasClassificaco> TodasClassificacoes { get; set; }

    /// <summary>
    /// Campo dadosComplementares
    /// </summary>
    [JsonProperty(PropertyName = "dadosComplementares", NullValueHandling = NullValueHandling.Ignore)]
    public DadosComplementares DadosComplementares { get; set; }
}
