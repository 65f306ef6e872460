namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Wrapper for a single string result.
/// </summary>
public class PecConsultaAtendimentoBalcaoStringModel
{
    /// <summary>
    /// String aleatória, criada para atender algumas necessidades apenas.
    /// </summary>
    public string strAux { get; set; }
}
