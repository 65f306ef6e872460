/*
 * Extends the negotiation row with money totals and three child lists (payments, accessories,
 * modalities), so one object carries a negotiation's columns together with its detail lines.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo;

public class NegociacaoFaa : VeiNegociacaoModel
{
    public decimal SubTotal { get; set; }
    public decimal Acessorios { get; set; }
    public decimal Total { get; set; }
    public decimal Opcionais { get; set; }
    public decimal Entrada { get; set; }
    public decimal TotalFinanciamento { get; set; }
    public decimal NroPAC { get; set; }
    public decimal SaldoRestante { get; set; }
    public List<VeiPagamentoFAAModel> Pagamentos { get; set; }
    public List<VeiAcessorioNegociacaoModel> ListaAcessorios { get; set; }
    public List<VeiModalidadeNegociacaoModel> Modalidades { get; set; }

}
