/*
 * Holds the same key layout as VwbPedidoBaseModel without TIPO_PEDIDO and TIPO_BAIXA, giving seven
 * required columns: EMPRESA up to six digits, REVENDA up to two, the invoice number up to twelve,
 * series up to five characters, transaction type up to three, and CONTADOR and ORDEM up to five
 * digits each.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbPedidoTerceiroBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// The long type holds the 999999999999 upper bound, which would overflow an int.
        /// </summary>
        [Required]
        [Range(000000000000, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CONTADOR")]
        public int Contador { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("ORDEM")]
        public int Ordem { get; set; }
    }
}
