/*
 * Carries the summary of an order listed as not yet transmitted, with the same digit and length
 * limits as the order header but without column mappings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPedidoNaoTransmitidosModel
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

        public DateTime? DtaEmissao { get; set; }

        [Required]
        [MaxLength(15)]
        public string Comprador { get; set; }

        [Required]
        [MaxLength(15)]
        public string Vendedor { get; set; }

        /// <summary>
        /// Accepts 0 through 99; an unset value stays 0 and passes validation.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int NumTransmissao { get; set; }

        public DateTime? DtaTransmissao { get; set; }

    }
}
