/*
 * Carries two required decimals, VAL_PLANO_CAPITALIZACAO and VALOR_COMPRA, each mapped to its
 * column by [Column].
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class AlteraPlanoCapitalizacaoEValCompraModel
{
     /// <summary>
     /// [Required] on a non-nullable decimal treats 0 as present.
     /// </summary>
     [Required]
     [Column("VAL_PLANO_CAPITALIZACAO")]
     public decimal ValPlanoCapitalizacao { get; set; }

     [Required]
     [Column("VALOR_COMPRA")]
     public decimal ValorCompra { get; set; }
}
