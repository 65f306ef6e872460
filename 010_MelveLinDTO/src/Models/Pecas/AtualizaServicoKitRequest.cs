/*
 * Input for updating one service inside a kit. It holds the company, service and kit codes, the
 * time units and an optional unit price, and Column ties each property to a database column name.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class AtualizaServicoKitRequest
{
    [Required, Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos"), Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// Range bounds are inclusive, so 999999999 passes and 1000000000 fails with the nine-digit
    /// message.
    /// </summary>
    [Required, Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos"), Column("SERVICO")]
    public int Servico { get; set; }

    [Required, Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"), Column("KIT")]
    public int Kit { get; set; }

    [Required, Column("UNIDADE_TEMPO")]
    public double UnidadeTempo { get; set; }

    /// <summary>
    /// Nullable, so the unit price may be left out, while UnidadeTempo always carries a number.
    /// </summary>
    [Column("VAL_UNITARIO")]
    public double? ValUnitario { get; set; }
}
