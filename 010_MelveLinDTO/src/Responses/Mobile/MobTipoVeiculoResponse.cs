/*
 * Builds the tree of vehicle type, then views, then parts for JSON. Producers set the ignored Id
 * and Descricao members, and read-only properties publish them as CodigoTipoVeiculo,
 * DescricaoTipoVeiculo and DescricaoVisaoVeiculo. Marca and the parent ids stay hidden, and the
 * child lists start empty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile;

public class MobTipoVeiculoResponse
{
    [JsonIgnore]
    public int IdTipoVeiculo { get; set; }
    public int CodigoTipoVeiculo => IdTipoVeiculo;

    [JsonIgnore]
    public string Marca { get; set; }

    [JsonIgnore]
    public string Descricao { get; set; }
    public string DescricaoTipoVeiculo => Descricao;

    /// <summary>
    /// Starts empty, so a type with no views serializes [] rather than null.
    /// </summary>
    public List<MobVisaoVeiculoResponse> VisoesVeiculos { get; set; } = new List<MobVisaoVeiculoResponse>();
}

public class MobVisaoVeiculoResponse
{
    [JsonIgnore]
    public int IdTipoVeiculo { get; set; }

    [JsonIgnore]
    public int IdVisaoVeiculo { get; set; }

    [JsonIgnore]
    public string Marca { get; set; }

    /// <summary>
    /// IdFoto is the only id on a view that is serialized; the view's own id and its type id are
    /// hidden.
    /// </summary>
    public long IdFoto { get; set; }

    [JsonIgnore]
    public string Descricao { get; set; }
    public string DescricaoVisaoVeiculo => Descricao;

    public List<MobParteVeiculoResponse> PartesVeiculo { get; set; } = new List<MobParteVeiculoResponse>();
}
