/*
 * Identifies one stock item in an order and gives its new requested quantity and optional unit
 * price, with each range sized to the digit count in its message.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Pecas
{
    public class EditarPecItemPedidoRequest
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

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// QtdePedida runs from 0 to 99999, which is five digits; PrecoUnitario has no attribute,
        /// so null or any value passes validation.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int QtdePedida { get; set; }
        public decimal? PrecoUnitario { get; set; }
    }
}
