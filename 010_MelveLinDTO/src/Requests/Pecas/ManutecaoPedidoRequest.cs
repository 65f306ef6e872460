/*
 * Holds order maintenance filters with no validation attributes; Revenda is text, the order number
 * is a nullable int, and the remaining filters are nullable.
 */
using System;

namespace MelveLin.DTO.Requests.Pecas
{
    public class ManutecaoPedidoRequest

    {
        public int Empresa { get; set; }
        public string Revenda { get; set; }
        public int? Pedido { get; set; }
        public string? PedidoSelrozo { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }

    }
}
