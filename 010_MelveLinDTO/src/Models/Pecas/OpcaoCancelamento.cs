namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Chooses whether a cancellation applies to the whole order header (0) or to a single item (1).
/// The default value means the header.
/// </summary>
public enum OpcaoCancelamento
{
    CapaDoPedido = 0,
    ItemDoPedido = 1
}
