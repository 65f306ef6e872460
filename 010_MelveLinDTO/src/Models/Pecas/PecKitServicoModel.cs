/*
 * A kit-service row holding the company, service and kit codes, time units, and an optional unit
 * price and discount as decimals. Unlike AtualizaServicoKitRequest, it sets no Range limits on its
 * codes.
 */
#nullable disable
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

public class PecKitServicoModel
{
    [Required, Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required, Column("SERVICO")]
    public int Servico { get; set; }

    [Required, Column("KIT")]
    public int Kit { get; set; }

    [Required, Column("UNIDADE_TEMPO")]
    public decimal UnidadeTempo { get; set; }

    [Column("VAL_UNITARIO")]
    public decimal? ValUnitario { get; set; }

    [Column("PER_DESCONTO")]
    public decimal? PerDesconto { get; set; }
}
