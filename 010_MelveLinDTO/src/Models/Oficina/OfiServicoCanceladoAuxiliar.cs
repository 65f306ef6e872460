/*
 * Describes a cancelled service line: entry number, short description, quantity, value,
 * cancellation date, name and reason, mostly optional.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class OfiServicoCanceladoAuxiliar
{
    /// <summary>
    /// Only NroLancamento is required, and values 0 through 99999 pass.
    /// </summary>
    [Required] [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroLancamento { get; set; }
    [MaxLength(35)] public string DescResumida { get; set; }
    public double? Quantidade { get; set; }
    public decimal? Valor { get; set; }
    public DateTime? DtaCancelamento { get; set; }
    [MaxLength(40)] public string Nome { get; set; }
    [MaxLength(30)] public string DesMotivo { get; set; }
}
