/*
 * Adds the kit row's values to the key. Quantidade is nullable yet marked Required, so validation
 * rejects it when null. The other values are optional, and Coeficiente is a double while the other
 * numeric values are decimal.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPecasKitModel : PecPecasKitBaseModel
    {
        [Required]
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }

        [Column("VAL_UNITARIO")]
        public decimal? ValUnitario { get; set; }

        [Column("VAL_DESCONTO_MPS")]
        public decimal? ValDescontoMps { get; set; }

        [Column("CODIGO_PACOTE")]
        public int? CodigoPacote { get; set; }

        [Column("PER_DESCONTO")]
        public decimal? PerDesconto { get; set; }

        [Column("COEFICIENTE")]
        public double? Coeficiente { get; set; }
    }
}
