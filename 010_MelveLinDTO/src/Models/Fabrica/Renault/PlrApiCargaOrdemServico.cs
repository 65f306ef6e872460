/*
 * Defines the nested parts of the service-order payload. PlrApiCargaOrdemServicoEnvio holds a
 * Veiculo, a Cliente, Funcionario entries for opening and cancellation, a NotaFiscal list and a
 * Servico list. Each Servico in turn carries its own Funcionario and Produto lists. Veiculo and
 * Cliente are also nested in PlrApiCargaVeiculoEnvio. The classes have no logic, so the
 * Obrigatório notes are not enforced and required fields can stay null. Serialization goes through
 * Newtonsoft.Json, and only Funcionario and NotaFiscal.Status carry explicit JSON settings.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault;

public class Veiculo
{
    /// <summary>
    /// Obrigatório
    /// </summary>
    public string Chassi { get; set; }

    public string CodigoExterno { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public string Marca { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public string Modelo { get; set; }
    public int? AnoFabricacao { get; set; }
    public int? AnoModelo { get; set; }
    public string? Descricao { get; set; }
    public string Placa { get; set; }
}

public class Cliente
{
    /// <summary>
    /// Obrigatório
    /// </summary>
    public string CpfCnpj { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public string Nome { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public int? TipoPessoa { get; set; }
    public string? Segmento { get; set; }
}

/// <summary>
/// The lower-case JsonProperty names fix this class's keys whatever naming the serializer uses,
/// while the other classes in this file are written with their C# property names unless the
/// serializer settings rename them.
/// </summary>
public class Funcionario
{
    /// <summary>
    /// Obrigatório
    /// </summary>
    [JsonProperty("cpfCnpj")]
    public string CpfCnpj { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    [JsonProperty("nome")]
    public string Nome { get; set; }

    [JsonProperty("tipoPessoa")]
    public int? TipoPessoa { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    [JsonProperty("cargo")]
    public string Cargo { get; set; }

    [JsonProperty("tempoTrabalhado")]
    public string? TempoTrabalhado { get; set; }
}

public class NotaFiscal
{
    public int? Numero { get; set; }
    public string? Serie { get; set; }
    public DateTime? DataFaturamento { get; set; }
    public DateTime? DataCancelamento { get; set; }

    /// <summary>
    /// A null Status is left out of the JSON entirely, while the other null fields follow the
    /// serializer's own null setting.
    /// </summary>
    [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
    public string? Status { get; set; }
    public string? Tipo { get; set; }
    public decimal? Total { get; set; }
}

public class Servico
{
    public int? Id { get; set; }
    public string? Codigo { get; set; }
    public string? Descricao { get; set; }
    public decimal? Quantidade { get; set; }
    public decimal? ValorUnitario { get; set; }
    public decimal? ValorTotalBruto { get; set; }
    public decimal? ValorDesconto { get; set; }
    public decimal? ValorCustoMedio { get; set; }
    public decimal? ValorImpostos { get; set; }
    public decimal? ValorTotalLiquido { get; set; }
    public int? NumeroNota { get; set; }
    public string? SerieNota { get; set; }
    public List<Funcionario> FuncionarioExecutantes { get; set; }
    public List<Produto> Produtos { get; set; }
}

public class Produto
{
    public int? Id { get; set; }
    public string? Codigo { get; set; }
    public string? Descricao { get; set; }
    /// <summary>
    /// Quantidade is an int here but a decimal in Servico, so a fractional quantity does not fit in
    /// a Produto.
    /// </summary>
    public int? Quantidade { get; set; }
    public decimal? ValorUnitario { get; set; }
    public decimal? ValorTotalBruto { get; set; }
    public decimal? ValorDesconto { get; set; }
    public decimal? ValorCustoMedio { get; set; }
    public decimal? ValorImpostos { get; set; }
    public decimal? ValorTotalLiquido { get; set; }
    public int? NumeroNota { get; set; }
    public string? SerieNota { get; set; }
}
