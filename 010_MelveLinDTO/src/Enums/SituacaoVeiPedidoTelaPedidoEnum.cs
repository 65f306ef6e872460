/*
 * Lists the vehicle order states shown on the order screen. Values 0 to 5 run in sequence and then
 * jump to 8 and 9, so 6 and 7 name no state.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum SituacaoVeiPedidoTelaPedidoEnum
    {
        [Description("Solicitado")]
        Solicitado = 0,
        [Description("Encaminhado")]
        Encaminhado = 1,
        [Description("Faturado")]
        Faturado = 2,
        [Description("Implantado")]
        Implantado = 3,
        [Description("Lista Espera")]
        ListaEspera = 4,
        [Description("Planejado")]
        Planejado = 5,
        [Description("Cancelado")]
        Cancelado = 8,
        [Description("Encerrado")]
        Encerrado = 9
    }
}
