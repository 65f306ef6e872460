/*
 * Carries a proposal's key fields, its total value and the list of payment-condition rows, all
 * sent together as one change to the proposal's payments.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo;

public class AlteraCondicaoPagamentoPropostaModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Proposta { get; set; }
    public int Negociacao { get; set; }
    public decimal ValorTotalProposta { get; set; }
    public List<RetornaCondicaoPagamentoConsultaPropostaModel> ListaPagamentos { get; set; }
}
