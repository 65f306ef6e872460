namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Chooses whether a cancellation applies to the whole order header (0) or to a single item (1).
/// The default value means the header.
/// </summary>
public enum OpcaoCancelamento
{
    CapaDoPedido = 0,
    ItemDoPedido = 1,
    // The same two options under the date each one compares with the cutoff, as the order
    // reorganization (PecItemPedidoAplicationModulo) names them: the order header's issue date,
    // or the item's.
    DataRecebimentoSugestao = CapaDoPedido,
    DataEmissaoPedido = ItemDoPedido
}
