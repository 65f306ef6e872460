namespace MelveLin.DTO.Models.Fabrica.Renault;

/// <summary>
/// Classe que representa o objeto de envio para a API PlrApi no método sincronizaOrdensDeServicoPlr
/// </summary>
public class PlrApiCargaOrdemServicoEnvio
{
    /// <summary>
    /// Obrigatório Chave geral do DMS
    /// </summary>
    public string Id { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary> 
    public int ConcessionariaId { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary> 
    public int FilialId { get; set; }

    /// <summary>
    /// Obrigatório
    /// Enviado no campo tipo_ordem_serviço do DMS. Atualmente as opções disponíveis para essa coluna são "Normal" ou "Rápida". 
    /// </summary>
    public string TipoOrdemServico { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public string NumeroOrdemServico { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public Funcionario FuncionarioAbertura { get; set; }

    /// <summary>
    /// Obrigatório caso esteja com o status "Cancelada" no momento do envio
    /// </summary>
    public Funcionario? FuncionarioCancelamento { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public DateTime? DataAbertura { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>

    public DateTime? DataFechamento { get; set; }

    /// <summary>
    /// Obrigatório caso esteja com o status "Cancelada" no momento do envio
    /// </summary>
    public DateTime? DataCancelamento { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public List<NotaFiscal> NotasFiscais { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public Cliente Cliente { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public Veiculo Veiculo { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public List<Servico> Servicos { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public string CodigoControlePrisma { get; set; }

    /// <summary>
    /// Obrigatório caso esteja com o status "Cancelada" no momento do envio
    /// </summary>
    public string? MotivoCancelamento { get; set; }

    /// <summary>
    /// Obrigatório.
    /// Em Aberto OU Liberada OU Em Andamento OU Parada OU Fechada OU Cancelada OU Cortasia.
    /// </summary>
    public string StatusOrdemServico { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public decimal? ValorTotalBruto { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public decimal? ValorDesconto { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public decimal? ValorImpostos { get; set; }

    /// <summary>
    /// Obrigatório
    /// </summary>
    public decimal? ValorTotalLiquido { get; set; }
}
