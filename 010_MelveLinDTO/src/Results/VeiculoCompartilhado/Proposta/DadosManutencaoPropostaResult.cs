/*
 * Gathers proposal data, accessories, payment conditions and financing into one result.
 * PropostaCondicaoPagamentoResult extends CondicaoPagamentoModel with a payment number. The lists
 * are not created here, so they stay null unless set.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.VeiculoCompartilhado.Proposta
{
    public class DadosManutencaoPropostaResult
    {
        public DadosManutencaoPropostaModel DadosProposta { get; set; }
        public List<ObjetoAcessorioModel> Acessorios { get; set; }
        public List<PropostaCondicaoPagamentoResult> CondicoesPagamento { get; set; }
        public FinanciamentoModel Financiamento { get; set; }
    }

    public class PropostaCondicaoPagamentoResult : CondicaoPagamentoModel
    {
        public int NumeroPagamento { get; set; }
    }
}
