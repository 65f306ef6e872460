/*
 * Holds the vehicle data for a service visit, with validation limits on each field. Model and
 * chassis are required and capped at 20 and 17 characters. Both years are required and limited to
 * the range 0 to 9999. The other fields are optional and nullable.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiculoAtendimentoModel
{
    [Required]
    [MaxLength(20)]
    public string Modelo { get; set; }

    public DateTime? DataVenda { get; set; }

    [Required]
    [MaxLength(17)]
    public string Chassi { get; set; }

    [MaxLength(7)]
    public string? Placa { get; set; }

    [MaxLength(20)]
    public string? CodFrota { get; set; }

    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    public int AnoModelo { get; set; }

    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    public int AnoFabricacao { get; set; }

    /// <summary>
    /// ListaNegra and RevisaoAntecipada are optional single-character flags.
    /// </summary>
    public char? ListaNegra { get; set; }

    public char? RevisaoAntecipada { get; set; }

    [MaxLength(100)]
    public string? DesModelo { get; set; }

    public long? Contrato { get; set; }

    public int? Contato { get; set; }

    [MaxLength(50)]
    public string? Vendedor { get; set; }

    /// <summary>
    /// CalculaIcmretVenda has no length limit and starts as null.
    /// </summary>
    public string? CalculaIcmretVenda { get; set; } = null;
}
