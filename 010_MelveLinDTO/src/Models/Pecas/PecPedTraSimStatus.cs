/*
 * Request statuses 0 to 4 with display captions; Solicitado is 0, so an unset field reads as
 * Solicitado.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Pecas;

public enum PecPedTraSimStatus
{
    [Description("Pedido Solicitado")]
    Solicitado = 0,
    [Description("Pedido Atendido")]
    Atendido = 1,
    [Description("Pedido Atendido Parcialmente")]
    AtendidoParcial = 2,
    [Description("Pedido Rejeitado")]
    Rejeitado = 3,
    [Description("Pedido Cancelado")]
    Cancelado = 4,
}
