/*
 * One row of a query for cancelled solicitations. DataAnnotations validate it: numeric fields are
 * bounded by digit-count ranges and texts by MaxLength.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class ConsultaSolicitacaoCancelada
{
    /// <summary>
    /// Each error message gives a digit count, and the range also admits 0 and rejects negatives.
    /// For example, 123456 passes here, while 1000000 and -1 fail.
    /// </summary>
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }
    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }
    /// <summary>
    /// The bound 9999999999 is above int.MaxValue, so Contato must be a long to reach it.
    /// </summary>
    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    public long Contato { get; set; }
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroSolicitacao { get; set; }
    /// <summary>
    /// MaxLength counts characters, so 400 characters pass and 401 fail. A null DesSolicitacao is
    /// not checked and passes.
    /// </summary>
    [MaxLength(400)]
    public string? DesSolicitacao { get; set; }
    [MaxLength(6)]
    public string? TipoServico { get; set; }
    public char? TipoServicoOs { get; set; }
    /// <summary>
    /// BrirazoPeca and ProximoServico share the five-digit bound, 0 to 99999.
    /// </summary>
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int BrirazoPeca { get; set; }
    [Required]
    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int ProximoServico { get; set; }
    [MaxLength(30)]
    public string? DesMotivo { get; set; }
}
