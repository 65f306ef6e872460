namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder;

/// <summary>
/// Key that locates a sale proposal, used to fetch its invoice document.
/// </summary>
public class BuscaDanfeModel
{
    /// <summary>
    /// Empresa
    /// </summary>
    public int Empresa { get; set; }
    /// <summary>
    /// Revenda
    /// </summary>
    public int Revenda { get; set; }
    /// <summary>
    /// Proposta
    /// </summary>
    public int Proposta { get; set; }
}
