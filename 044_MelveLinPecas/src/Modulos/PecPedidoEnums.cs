using System.ComponentModel;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// SITUACAO of a parts order (PEC_PEDIDO): the values stored in the column (PecPedidoModulo.ListaSituacao). Not the
    /// item situation enum of MelveLin.Utils.CNPComponentes (Normal, BackOrder, Retido, Cancelado).
    /// </summary>
    public enum SituacaoPedidoEnum
    {
        Aberto = 0,
        Fechado = 1,
        Faturado = 2,
        Cancelado = 9
    }

    /// <summary>
    /// VIA_TRANSPORTE of a parts order (PEC_PEDIDO, an integer column); the description is the stored value
    /// (PecPedidoModulo.ListarViaTransporte).
    /// </summary>
    public enum ViaTransportePedidoEnum
    {
        // codes made out: no file shows them; set to the database's values
        [Description("1")]
        Terrestre = 1,
        [Description("2")]
        Aerea = 2,
        [Description("3")]
        Maritima = 3,
        [Description("4")]
        Outros = 4
    }
}
