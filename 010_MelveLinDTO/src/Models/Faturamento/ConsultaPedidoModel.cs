/*
 * Describes one order line for DataAnnotations validation: Pedido up to seven characters,
 * QtdePedida up to five digits, Revenda up to two digits.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaPedidoModel
    {

        [MaxLength(7), Required]
        public string Pedido { get; set; }

        public DateTime? DtaEmissao { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable int, so a missing value arrives as 0 and falls
        /// inside the range.
        /// </summary>
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos"), Required]
        public int QtdePedida { get; set; }

        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos"), Required]
        public int Revenda { get; set; }

        [MaxLength(20)]
        public string PedidoMontadora { get; set; }

    }
}
