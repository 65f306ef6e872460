/*
 * Identifies one stock item within an order at a company and dealer, plus an optional
 * PedidoMontadora reference.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas
{
    public class PedidoPecItemRevendaRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [MaxLength(7)]
        public string Pedido { get; set; }

        /// <summary>
        /// ItemEstoque runs from 0 to 9999999, which is seven digits; PedidoMontadora is not
        /// Required, so null passes and only lengths over 20 fail.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        [MaxLength(20)]
        public string PedidoMontadora { get; set; }
    }
}
