/*
 * Links a stock item to another item of the same company. The three integer keys are required, and
 * the Rennotia reference code, similarity flag and change date are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemAlternativoModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int ItemEstoque { get; set; }

    [Required]
    public int ItemEstoqueReferenciado { get; set; }

    [MaxLength(3)]
    public string CodReferenciaRennotia { get; set; }

    public char? ItemSimilar { get; set; }

    public DateTime? DtaAlteracao { get; set; }
}
