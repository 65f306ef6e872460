/*
 * Groups a proposal's payment conditions with its single financing block.
 */
using MelveLin.DTO.Results.VeiculoCompartilhado.Proposta;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class DadosPagamentos
    {
        /// <summary>
        /// The list has no initialiser, so it is null until assigned.
        /// </summary>
        public List<PropostaCondicaoPagamentoResult> CondicoesPagamento { get; set; }
        public FinanciamentoModel Financiamento { get; set; }
    }
}
