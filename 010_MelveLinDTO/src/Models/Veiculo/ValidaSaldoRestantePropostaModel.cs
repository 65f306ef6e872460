/*
 * Pairs a proposal's payment-condition rows with its total value for a remaining-balance check.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo;

public class ValidaSaldoRestantePropostaModel
{
    public List<RetornaCondicaoPagamentoConsultaPropostaModel> ListaCondicaoPagamento { get; set; }
    public decimal ValorTotalProposta { get; set; }
}
