namespace MelveLin.DTO.Models.Veiculo;

/// <summary>
/// Explicit values from 0; a default-initialized field reads as Transito.
/// </summary>
public enum OperacaoEstoque
{
    Transito = 0,
    Estoque = 1,
    Transferencia = 2,
    Faturado = 3,
    Reservado = 4,
    Alocado = 5,
    Inclusao = 6,
    Bloqueio = 7,
    Devolvido = 8,
    PedidoEstoque = 9,
    BloqQualidade = 10,
    BloqComercial = 11,
    Imobilizado = 12
}
