/*
 * Groups the company, branch, user, a set of branches and statuses, and an optional date window
 * for simplified transfer orders.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class PedidoTransferenciaSimplificadaDadosAdicionais
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public int[] Revendas { get; set; }

        public PecPedTraSimStatus[] Status { get; set; }

        public DateTime? DataIncio { get; set; }

        public DateTime? DataFim { get; set; }

    }
}
