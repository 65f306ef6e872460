/*
 * Links an order, given by company, dealer and a number of up to seven characters, to an optional
 * PedidoMontadora reference of up to 20 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas
{
    public class PedidoMontadoraRequest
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

        [MaxLength(20)]
        public string PedidoMontadora { get; set; }
    }
}
