/*
 * Holds a vehicle appraisal result with length and numeric-range checks; Range limits the year
 * fields to four digits and Km and Avaliacao to seven.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado;

public class RetornoAvaliacao
{
    /// <summary>
    /// Placa must be non-blank and at most 7 characters.
    /// </summary>
    [Required]
    [MaxLength(7)]
    public string Placa { get; set; }

    /// <summary>
    /// Modelo has no Required, so null passes despite the non-nullable string type.
    /// </summary>
    [MaxLength(40)]
    public string Modelo { get; set; }

    /// <summary>
    /// Range 0 to 9999 means an AnoModelo of 12345 fails, while an unset value stays 0 and passes.
    /// </summary>
    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    public int AnoModelo { get; set; }
    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    public int AnoFabricacao { get; set; }
    [Required]
    public decimal ValAvaliacao { get; set; }
    [MaxLength(17)]
    public string? Chassi { get; set; }
    /// <summary>
    /// A Km of 10000000 exceeds 9999999 and fails.
    /// </summary>
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int Km { get; set; }
    [MaxLength(20)]
    public string? Versao { get; set; }
    [MaxLength(11)]
    public string? Renavam { get; set; }
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    public int Avaliacao { get; set; }
    public int? Proprietario { get; set; }
    [MaxLength(40)]
    public string? DesCor { get; set; }
    [MaxLength(100)]
    public string? DesCombustivel { get; set; }
}
