namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Options for the inventory item search.
/// </summary>
public class PecConfiguracaoConsultaItensInventarioModel
{
    /// <summary>
    /// Controla Estoque Boutique.
    /// </summary> 
    public bool ControlaEstoqueBoutique { get; set; }
}
