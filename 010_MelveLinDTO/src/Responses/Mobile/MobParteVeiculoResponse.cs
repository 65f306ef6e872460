/*
 * Maps vehicle parts and their regions to JSON under client-facing names. Producers fill the
 * JsonIgnore'd properties IdParteVeiculo, Descricao and RegioesVeiculo, and read-only properties
 * re-expose them as CodigoParteVeiculo, DescricaoParteVeiculo and Regioes. Marca and the id links
 * stay server-side.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class MobParteVeiculoResponse
{
    [JsonIgnore]
    public int IdVisaoVeiculo { get; set; }

    [JsonIgnore]
    public int IdParteVeiculo { get; set; }
    public int CodigoParteVeiculo => IdParteVeiculo;

    [JsonIgnore]
    public string Descricao { get; set; }
    public string DescricaoParteVeiculo => Descricao;

    [JsonIgnore]
    public string Marca { get; set; }

    /// <summary>
    /// Returns the RegioesVeiculo instance itself, so adding to that list changes what Regioes
    /// serializes.
    /// </summary>
    public List<MobRegiaoVeiculoResponse> Regioes => RegioesVeiculo;

    /// <summary>
    /// Initialised empty, so Regioes serializes as an empty array unless it is set to null.
    /// </summary>
    [JsonIgnore]
    public List<MobRegiaoVeiculoResponse> RegioesVeiculo { get; set; } = new List<MobRegiaoVeiculoResponse>();
}

public class MobRegiaoVeiculoResponse
{
    [JsonIgnore]
    public int IdParteVeiculo { get; set; }

    public string X { get; set; }
    public string Y { get; set; }
    public string Altura { get; set; }
    public string Largura { get; set; }

    [JsonIgnore]
    public string Marca { get; set; }
}
