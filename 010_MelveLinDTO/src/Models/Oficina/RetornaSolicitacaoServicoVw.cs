/*
 * Service line returned for a solicitation, keyed by Empresa, Revenda, Contato, NroSolicitacao and
 * NroLancamento, with DataAnnotations limits on each key. ValUnitario and Quantidade are nullable
 * doubles with no range, so a line can lack a price or a quantity. The Range error messages state
 * digit counts; for example, 100000 fails the five-digit limit.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class RetornaSolicitacaoServicoVw
{
    public double? ValUnitario { get; set; }

    [Required]
    [MaxLength(35)]
    public string DesResumida { get; set; } = null!;

    [Required]
    [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
    public int Servico { get; set; }

    [Required]
    [MaxLength(15)]
    public string MaodeObra { get; set; } = null!;

    public double? Quantidade { get; set; }

    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }

    /// <summary>
    /// Uses the double-based Range overload because 9999999999 exceeds int, so values of up to ten
    /// digits pass.
    /// </summary>
    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    public long Contato { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroSolicitacao { get; set; }

    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroLancamento { get; set; }
}
