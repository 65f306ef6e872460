namespace MelveLin.DTO.Interfaces.Oficina;

public record AtualizaServicoRequest
{
    public int Empresa { get; init; }

    public int Revenda { get; init; }

    public int? NroOs { get; init; }

    public int? NroLancamento { get; init; }

    public int? Servico { get; init; }

    /// <summary>
    /// Serviço que é trocado por outro serviço.
    /// Ex: Troca-se a letra "A" por letra "B", "A" seria o serviço antigo
    /// </summary>
    public int? AntigoServico { get; init; }

    /// <summary>
    /// Unlike the nullable identifiers above, TempoPadrao and Quantidade cannot be absent; an unset
    /// value arrives as 0.
    /// </summary>
    public double TempoPadrao { get; init; }

    public double Quantidade { get; init; }

    public string? Descricao { get; init; }
}
