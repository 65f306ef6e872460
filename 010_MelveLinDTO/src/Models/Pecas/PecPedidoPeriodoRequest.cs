/*
 * Filters orders by company, branch, optional date range, situations, transmit flag and an
 * optional order list.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPedidoPeriodoRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public DateTime? Dtinicial { get; set; }

        public DateTime? Dtfinal { get; set; }

        /// <summary>
        /// Required rejects a null array but lets an empty one through.
        /// </summary>
        [Required]
        public string[] Situacao { get; set; }

        [Required]
        public string Transmitir { get; set; }

        public string[] Pedidos { get; set; }
    }
}
