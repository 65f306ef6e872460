/*
 * Holds an order status entry keyed by Empresa, Revenda and OrderId, with Status capped at 30
 * characters and a nullable EnviadoAutoBusca flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ForAutoBuscaPedidoStatusModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long OrderId { get; set; }

        [MaxLength(30)]
        public string Status { get; set; }
        public DateTime DtaStatus { get; set; }
        public char? EnviadoAutoBusca { get; set; }
    }
}
