/*
 * A consumption model for a company: code, description, a type letter and twelve monthly integer
 * values.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecManutencaoModelosConsumoModel
{
    [Required]
    public int empresa { get; set; }

    public int modelo { get; set; }

    public string desModelo { get; set; }

    /// <summary>
    /// With no ErrorMessage the default message is used. The value must be exactly F or M, and the
    /// default char fails.
    /// </summary>
    [RegularExpression("[FM]")]
    public char tipoModelo { get; set; }

    /// <summary>
    /// mes01 to mes12 are plain ints, so a month left unset reads as 0 rather than as missing.
    /// </summary>
    public int mes01 { get; set; }
    public int mes02 { get; set; }
    public int mes03 { get; set; }
    public int mes04 { get; set; }
    public int mes05 { get; set; }
    public int mes06 { get; set; }
    public int mes07 { get; set; }
    public int mes08 { get; set; }
    public int mes09 { get; set; }
    public int mes10 { get; set; }
    public int mes11 { get; set; }
    public int mes12 { get; set; }
}
