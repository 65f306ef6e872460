using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// Score block of the answer. Success and Erro report the outcome of this block alone, so check
/// Success before reading ScoreCampo.
/// </summary>
public class Score
{
    /// <summary>
    /// Campo success
    /// </summary>        
    [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
    public bool? Success { get; set; }

    /// <summary>
    /// Campo ScoreCampo
    /// </summary>
    [JsonProperty(PropertyName = "score", NullValueHandling = NullValueHandling.Ignore)]
    public double? ScoreCampo { get; set; }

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
    /// Campo motivos
    /// </summary>        
    [JsonProperty(PropertyName = "motivos", NullValueHandling = NullValueHandling.Ignore)]
    public List<string> Motivos { get; set; }

    /// <summary>
    /// Campo risco
    /// </summary>
    [JsonProperty(PropertyName = "risco", NullValueHandling = NullValueHandling.Ignore)]
    public string Risco { get; set; }

    /// <summary>
    /// Campo descricao
    /// </summary>
    [JsonProperty(PropertyName = "descricao", NullValueHandling = NullValueHandling.Ignore)]
    public string Descricao { get; set; }

    /// <summary>
    /// Campo erro
    /// </summary>
    [JsonProperty(PropertyName = "erro", NullValueHandling = NullValueHandling.Ignore)]
    public string Erro { get; set; }

    /// <summary>
    /// Campo probabilidadePagamento
    /// </summary>
    [JsonProperty(PropertyName = "probabilidadePagamento", NullValueHandling = NullValueHandling.Ignore)]
    public double? ProbabilidadePagamento { get; set; }

    /// <summary>
    /// Campo descricaoPagamento
    /// </summary>
    [JsonProperty(PropertyName = "descricaoPagamento", NullValueHandling = NullValueHandling.Ignore)]
    public string DescricaoPagamento { get; set; }

    /// <summary>
    /// Campo indicador
    /// </summary>
    [JsonProperty(PropertyName = "indicador", NullValueHandling = NullValueHandling.Ignore)]
    public Indicador Indicador { get; set; }

}
