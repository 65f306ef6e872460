/*
 * Carries the company, dealer, user and order number needed to open an order, with DataAnnotations
 * bounding each field before it is used.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Pecas
{
    public class AbrirPedidoRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }

        /// <summary>
        /// Required rejects null, empty or whitespace text, MaxLength(7) rejects anything longer
        /// than seven characters, and Column maps the value to the PEDIDO column.
        /// </summary>
        [Required]
        [MaxLength(7)]
        [Column("PEDIDO")]
        public string Pedido { get; set; }
    }
}
