namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Wrapper for a single double result.
/// </summary>
public class PecConsultaAtendimentoBalcaoDoubleModel
{
    /// <summary>
    /// Valor aleatório, criado para atender algumas necessidades apenas.
    /// </summary>
    public double doubleAux { get; set; }
}
