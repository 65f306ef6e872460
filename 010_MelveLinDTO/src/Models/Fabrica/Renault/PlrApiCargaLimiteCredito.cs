using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault;

/// <summary>
/// Adds a date window and the CargaInicial filter to the base request.
/// </summary>
public class PlrApiCargaLimiteCreditoRequest : PlrApiCargaRequestModel
{
    /// <summary>
    /// Nullable, so an absent bound can be told apart from a real date.
    /// </summary>
    public DateTime? DataInicial { get; set; }
    public DateTime? DataFinal { get; set; }
    /// <summary>
    /// S => Apenas clientes que não foram carregados nesta carga
    /// </summary>
    public char? CargaInicial { get; set; }
}

public class PlrApiCargaLimiteCreditoModel
{
    public int Cliente { get; set; }
    /// <summary>
    /// CpfCnpj
    /// </summary>
    public string? CpfCnpj { get; set; }
    /// <summary>
    /// Credit amounts use double, unlike the decimal amounts in the other PlrApi models.
    /// </summary>
    public double? ValorLimiteCredito { get; set; }
    public double? ValorSaldoDisponivel { get; set; }
}

/// <summary>
/// Classe que representa o objeto de envio para a API PlrApi no método sincronizaLimiteDeCreditoPlr
/// </summary>
public class PlrApiCargaLimiteCreditoEnvio
{
    /// <summary>
    /// Obrigatório Chave geral do DMS
    /// </summary>
    public string? Id { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public int? ConcessionariaId { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public string CpfCnpj { get; set; }


    /// <summary>
    /// Not marked as required, and nullable, so it may be sent as null.
    /// </summary>
    public int? AnoMes { get; set; }
    public double? ValorTotal { get; set; }
    public double? SaldoDisponivel { get; set; }

    /// <summary>
    /// Somente para controle interno do DMS
    /// </summary>
    [JsonIgnore]
    public int Cliente { get; set; }
}
