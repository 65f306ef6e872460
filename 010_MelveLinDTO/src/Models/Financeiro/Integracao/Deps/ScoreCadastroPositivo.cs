using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// Positive-register score. Range is a string and is not parsed against MinScore and MaxScore. Here
/// the member may be named Score because the class has a different name.
/// </summary>
public class ScoreCadastroPositivo
{
    /// <summary>
    /// Campo score
    /// </summary>
    [JsonProperty(PropertyName = "score", NullValueHandling = NullValueHandling.Ignore)]
    public double? Score { get; set; }

    /// <summary>
    /// Campo range
    /// </summary>      
    [JsonProperty(PropertyName = "range", NullValueHandling = NullValueHandling.Ignore)]
    public string Range { get; set; }

    /// <summary>
    /// Campo probabilidadePagamento
    /// </summary>
    [JsonProperty(PropertyName = "probabilidadePagamento", NullValueHandling = NullValueHandling.Ignore)]
    public double? ProbabilidadePagamento { get; set; }

    /// <summary>
    /// Campo mensagem
    /// </summary>
    [JsonProperty(PropertyName = "mensagem", NullValueHandling = NullValueHandling.Ignore)]
    public string Mensagem { get; set; }

    /// <summary>
    /// Campo success
    /// </summary>   
    [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Success { get; set; }

    /// <summary>
    /// Campo minScore
    /// </summary>
    [JsonProperty(PropertyName = "minScore", NullValueHandling = NullValueHandling.Ignore)]
    public double? MinScore { get; set; }

    /// <summary>
    /// Campo maxScore
    /// </summary>
    [JsonProperty(PropertyName = "maxScore", NullValueHandling = NullValueHandling.Ignore)]
    public double? MaxScore { get; set; }

    /// <summary>
    /// Campo erro
    /// </summary>
    [JsonProperty(PropertyName = "erro", NullValueHandling = NullValueHandling.Ignore)]
    public string Erro { get; set; }
}
