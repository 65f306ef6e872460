using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Parameters for the inventory item search. The Range checks keep Empresa within 6 digits and
/// Revenda within 2, and 0 is allowed.
/// </summary>
public class PecParametrosConsultaItensInventarioModel
{
    /// <summary>
    /// Código da Empresa.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    /// <summary>
    /// Código da Revanda.
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }

    /// <summary>
    /// Código do Item
    /// </summary>
    public int? Codigo { get; set; }

    /// <summary>
    /// Código do Fabricante
    /// </summary>
    public string? CodigoFabricante { get; set; }

    /// <summary>
    /// Descrição do Item
    /// </summary>
    public string? DescricaoItem { get; set; }

    /// <summary>
    /// Quantidade de Ajuste Diferente de Zero.
    /// </summary>
    public bool? QtdeAjusteDiferenteZero { get; set; }
}
