/*
 * Extends the warehouse key with an optional quantity, mapped to the QUANTIDADE column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemArmazemModel: PecItemArmazemBaseModel
{
    [Column("QUANTIDADE")]
    public double? Quantidade { get; set; }
}
