namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA;

using System.ComponentModel;

/// <summary>
/// All values are explicit from 1 to 8. The first four pair the case of no stock against too little
/// stock, once for a parts reservation and once for a lost sale.
/// </summary>
public enum MotivoVendaPerdida
{
    [Description("Estoque Inexistente (Reserva de Peça)")]
    EstoqInexistenteReservaPecas = 1,

    [Description("Estoque Insuficiente (Reserva de Peça)")]
    EstoqInsuficienteReservaPecas = 2,

    [Description("Estoque Inexistente (Venda Perdida)")]
    EstoqInexistenteVendaPerdida = 3,

    [Description("Estoque Insuficiente (Venda Perdida)")]
    EstoqInsuficienteVendaPerdida = 4,

    [Description("BO de Fábrica")]
    BoFabrica = 5,

    [Description("Preço superior")]
    PrecoSuperior = 6,

    [Description("Restrição de crédito")]
    RestricaoCredito = 7,

    [Description("Cotação")]
    Cotacao = 8,

    // The names RennotiaGrauAtendimentoModulo gives the same reasons: pending parts with no or part
    // availability (1, 2) and the lost sales for no stock, too little stock and factory BO (3, 4, 5).
    [Description("Estoque Inexistente (Reserva de Peça)")]
    SemDisponibilidade = 1,

    [Description("Estoque Insuficiente (Reserva de Peça)")]
    DisponibilidadeParcial = 2,

    [Description("Estoque Inexistente (Venda Perdida)")]
    EstoqueInexistente = 3,

    [Description("Estoque Insuficiente (Venda Perdida)")]
    EstoqueInsuficiente = 4,

    [Description("BO de Fábrica")]
    BackOrderFabrica = 5
}
