/*
 * Links a Servico to a Kit with time units, unit value and discount; each property names its
 * upper-case column, and only ValUnitario and PerDesconto may be null.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Pecas;

public class PecServicoKitModel
{
    [Column("EMPRESA")]
    public int Empresa { get; set; }
    [Column("KIT")]
    public int Kit { get; set; }
    [Column("SERVICO")]
    public int Servico { get; set; }
    [Column("UNIDADE_TEMPO")]
    public decimal UnidadeTempo { get; set; }
    [Column("VAL_UNITARIO")]
    public decimal? ValUnitario { get; set; }
    [Column("PER_DESCONTO")]
    public decimal? PerDesconto { get; set; }
}
