namespace MelveLin.DTO.Models.Geral;

/// <summary>
/// Search filters for customers. Every filter is optional and null means it is not used.
/// </summary>
public class BuscaCliente
{
    /// <summary>
    /// Nome do Cliente.
    /// </summary>
    public string? Nome { get; set; }

    /// <summary>
    /// Telefone do Cliente.
    /// </summary>
    public int? Telefone { get; set; }

    /// <summary>
    /// CPF\CGC do Cliente.
    /// </summary>
    public string? CpfCGC { get; set; }

    /// <summary>
    /// DDD do Cliente.
    /// </summary>
    public int? Ddd { get; set; }

    /// <summary>
    /// Fornecedor\Servico terceiro para busca de fornecedor.
    /// </summary>
    public bool? BuscaFornecedoreServicoTerceiro { get; set; }
}
