/*
 * Key-only model for SG item rows: Empresa, Revenda, NroOs, Linha and Sequencia, each required,
 * range-checked and tagged with its column name, with no item data of its own.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

/// <summary>
/// Each Range upper bound is the largest number with the digit count in its message. Revenda, Linha
/// and Sequencia accept 0 to 99, so 100 fails, and NroOs accepts up to 9999999.
/// </summary>
public class RennotiaSgItemBaseModel
{
    /// <summary>
    ///     EMPRESA
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    ///     REVENDA
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    /// <summary>
    ///     NRO_OS
    /// </summary>
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("NRO_OS")]
    public int NroOs { get; set; }

    /// <summary>
    ///     LINHA
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("LINHA")]
    public int Linha { get; set; }

    /// <summary>
    ///     SEQUENCIA
    /// </summary>
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("SEQUENCIA")]
    public int Sequencia { get; set; }
}
