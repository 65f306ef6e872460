/*
 * A service location for a company and revenda. local must be 1 to 99, desLocal 1 to 30
 * characters, and tipoLocal exactly one of B, E or O.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecLocalAtendimentoModel
{
    [Required]
    public int empresa { get; set; }

    [Required]
    public int revenda { get; set; }

    [Required, Range(1, 99)]
    public int local { get; set; }

    [Required, StringLength(30, MinimumLength = 1)]
    public string desLocal { get; set; }

    [Required, RegularExpression("[BEO]", ErrorMessage = "B -> Balcão  E -> Expedição  O -> Oficina")]
    public string tipoLocal { get; set; }
}
