/*
 * Vehicle stock codes, each with an explicit value from 0 to 28, with no gaps or repeats, so codes
 * stay fixed if members are reordered. An unset value reads as Transito (0).
 */
namespace MelveLin.DTO.Models.Veiculo;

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
    Imobilizado = 12,
    // Stock operations the callers pass (FuncoesSalesForceChryslerBD.AtualizaEstoque), after the situation names above.
    EstoqueTransito = 13,
    EstoqueDisponivel = 14,
    EstoqueDevolvido = 15,
    BloqueaVeiculo = 16,
    FaturarVeiculo = 17,
    EsperandoProposta = 18,
    GeraProposta = 19,
    GeraPedido = 20,
    Orcamento_Bloqueado = 21,
    Orcamento_Liberado = 22,
    RetirarReservaProposta = 23,
    RetirarReservaVenda = 24,
    /// <summary>
    /// RESERVA (25) is a separate code from Reservado (4), despite the similar name.
    /// </summary>
    RESERVA = 25,
    Cancelca_Reserva = 26,
    SaidaPorVenda = 27,
    Agendar_entrega = 28
}
