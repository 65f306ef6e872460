namespace MelveLin.DTO.Models.Fabrica.Renault;

/// <summary>
/// Classe que representa o objeto de envio para a API PlrApi no método sincronizaCargaVeiculoPlr
/// </summary>
public class PlrApiCargaVeiculoEnvio
{
    /// <summary>
    /// Obrigatório Chave geral do DMS
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public int? ConcessionariaId { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public int? FilialEntradaVeiculoId { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public int? FilialSaidaVeiculoId { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public DateTime? DataEntradaVeiculo { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public DateTime? DataSaidaVeiculo { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public string NumeroNotaFiscal { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public decimal? ValorVendaVeiculo { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public decimal? ValorDespesaVeiculo { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public decimal? ValorMargemVeiculo { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public string TipoVendaVeiculo { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public Veiculo Veiculo { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public Cliente Cliente { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public Vendedor Vendedor { get; set; }
}

/// <summary>
/// Same shape as Funcionario without TempoTrabalhado. It has no JsonProperty attributes, so its
/// keys follow default naming and may differ in casing from Funcionario's.
/// </summary>
public class Vendedor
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

    /// <summary>
    /// Obrigatório
    /// </summary>
    public string Cargo { get; set; }
}
