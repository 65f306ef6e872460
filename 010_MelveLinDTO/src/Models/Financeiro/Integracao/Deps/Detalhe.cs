/*
 * Describes one detail row shared by Consultas and ContasReceberDetalhado, so a change to its keys
 * affects both replies.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps;

/// <summary>
/// DataConsulta stays text while DataBase is a DateTime?, so only DataBase is parsed and a
/// malformed value there makes deserialization fail.
/// </summary>
public class Detalhe
{
    // Data Consulta
    [JsonProperty(PropertyName = "dataConsulta", NullValueHandling = NullValueHandling.Ignore)]
    public string? DataConsulta { get; set; }

    // Quantidade Consultas
    [JsonProperty(PropertyName = "quantidadeConsultas", NullValueHandling = NullValueHandling.Ignore)]
    public int? QuantidadeConsultas { get; set; }

    // Segmento
    [JsonProperty(PropertyName = "segmento", NullValueHandling = NullValueHandling.Ignore)]
    public string? Segmento { get; set; }

    // Data Base
    [JsonProperty(PropertyName = "dataBase", NullValueHandling = NullValueHandling.Ignore)]
    public DateTime? DataBase { get; set; }

    // Itens
    [JsonProperty(PropertyName = "itens", NullValueHandling = NullValueHandling.Ignore)]
    public List<Iten>? Itens { get; set; }
}
