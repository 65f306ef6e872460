/*
 * Holds the nine required key columns of an order row, from EMPRESA and REVENDA through
 * TIPO_PEDIDO and TIPO_BAIXA; VwbPedidoUpdateModel keeps an Original copy of each one.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbPedidoBaseModel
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
        /// A long is needed because the allowed maximum 999999999999 exceeds int's maximum of
        /// 2147483647; the leading zeros in the lower bound still mean 0.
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

        /// <summary>
        /// CONTADOR and ORDEM share the 0 to 99999 range, so a value of 100000 fails validation.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CONTADOR")]
        public int Contador { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("ORDEM")]
        public int Ordem { get; set; }

        /// <summary>
        /// TipoPedido and TipoBaixa are single characters; no attribute here limits which
        /// characters are allowed.
        /// </summary>
        [Required]
        [Column("TIPO_PEDIDO")]
        public char TipoPedido { get; set; }

        [Required]
        [Column("TIPO_BAIXA")]
        public char TipoBaixa { get; set; }
    }
}
