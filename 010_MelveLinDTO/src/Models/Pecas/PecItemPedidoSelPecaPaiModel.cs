/*
 * Order item summary: resale, order code, ordered and posted quantities, dates, item and order
 * status codes with their descriptions, transport backorder quantity and invoice data. Only the
 * two status codes carry pattern checks.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemPedidoSelPecaPaiModel
    {
        public int Revenda { get; set; }

        [MaxLength(7)]
        public string CodigoPedido { get; set; }

        public int QuantidadePedida { get; set; }

        public int QuantidadeBaixada { get; set; }

        public DateTime? DataBaixa { get; set; }

        public DateTime? DataEmissao { get; set; }

        /// <summary>
        /// Without Required, a null or empty SituacaoItem passes; otherwise the pattern must match
        /// the whole value, so it must be exactly one digit.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression("[0123456789]", ErrorMessage = "Use 0 = Normal, 1 = Backorder, 2 = Atendido Parcial, 3 = Atendido Total, 4 = Trânsito, 5 = A.B.O., 6 = B.O.F., 7 = Pedido Fracionado Confirmado, 8 = Pedido Fracionado Aguardando Confirmação ou 9 = Cancelado")]
        public string SituacaoItem { get; set; }
        public string DescricaoSituacaoItem { get; set; }

        public int QuantidadeBoTransporte { get; set; }

        /// <summary>
        /// The same rule applies here, but only 0, 1, 2 or 9 pass, so 3 fails.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression("[0129]", ErrorMessage = "Use 0 = Normal, 1 = Backorder, 2 = Retido ou 9 = Cancelado")]
        public string SituacaoPedido { get; set; }
        public string DescricaoSituacaoPedido { get; set; }

        public long? NumeroNotaFiscal { get; set; }

        public DateTime? DataEmissaoNota { get; set; }

        public DateTime? DataProvavelRecebimento { get; set; }
    }
}
