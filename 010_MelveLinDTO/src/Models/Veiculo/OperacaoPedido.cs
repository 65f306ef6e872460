namespace MelveLin.DTO.Models.Veiculo;

/// <summary>
/// Cancelar is 0, so an unset value reads as a cancellation.
/// </summary>
public enum OperacaoPedido
{
    Cancelar = 0,
    Faturar = 1,
    Enviado = 2,
    Pedido = 3,
    Comercial = 4,
    Proposta = 5,
    AltCliente = 6,
    AltVeiculo = 7,
    Entrega = 8
}
