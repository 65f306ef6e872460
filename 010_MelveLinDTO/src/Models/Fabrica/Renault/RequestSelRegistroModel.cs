namespace MelveLin.DTO.Models.Fabrica.Renault;

/// <summary>
/// MultiplaEscolha defaults to false, so callers must opt in to the full scan.
/// </summary>
public class RequestSelRegistroModel
{
    /// <summary>
    /// Último registro selecionado
    /// </summary>
    public string? Selecionados { get; set; }

    /// <summary>
    /// Registro atual enviado pelo Grid
    /// </summary>
    public string? Identificador { get; set; }

    /// <summary>
    /// Usar true para busca pelo Full Scan
    /// </summary>
    public bool MultiplaEscolha { get; set; } = false;
}
