/*
 * The base row for the VwbVendaNormalOs* records: four required int columns, each bounded by a
 * Range equal to its digit count.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW;

public class VwbVendaNormalOsBaseModel
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    /// <summary>
    /// NroOs accepts 0 to 9999999 (seven digits), so 10000000 fails validation.
    /// </summary>
    [Required]
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("NRO_OS")]
    public int NroOs { get; set; }

    /// <summary>
    /// NroLancamento accepts at most five digits, so 99999 passes and 100000 fails.
    /// </summary>
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("NRO_LANCAMENTO")]
    public int NroLancamento { get; set; }
}
