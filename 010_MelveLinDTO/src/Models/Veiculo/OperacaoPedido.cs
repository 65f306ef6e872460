/*
 * Vehicle order operation codes with explicit values 0 to 18, with no gaps or repeats.
 */
namespace MelveLin.DTO.Models.Veiculo;

public enum OperacaoPedido
{
    /// <summary>
    /// Cancelar is 0, which is also the value of an unset field; Cancela_Pedido further down is the
    /// separate value 9.
    /// </summary>
    Cancelar = 0,
    Faturar = 1,
    Enviado = 2,
    Pedido = 3,
    Comercial = 4,
    Proposta = 5,
    AltCliente = 6,
    AltVeiculo = 7,
    Entrega = 8,
    // Order operations the callers pass (FuncoesSalesForceChryslerBD.SalesChrAtualizaPedido).
    Cancela_Pedido = 9,
    Faz_Pedido = 10,
    Faz_Faturamento = 11,
    Faturado_atualiza_flag = 12,
    Faz_Devolucao = 13,
    Faz_Entrega = 14,
    Gerando_Proposta = 15,
    Processando = 16,
    Sair_de_Processando_Para_Cancelar = 17,
    StatusVendido = 18
}
