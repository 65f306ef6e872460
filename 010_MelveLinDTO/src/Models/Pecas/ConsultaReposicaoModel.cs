/*
 * Holds three replenishment parameters: a double ideal turnover and two whole-number deadlines,
 * for reserve and for delivery.
 */
using System.Linq.Expressions;

namespace MelveLin.DTO.Models.Pecas
{
    public class ConsultaReposicaoModel
    {
        public double GiroIdeal { get; set; }
        public int PrazoReserva { get; set; }
        public int PrazoEntrega { get; set; }
    }
}
