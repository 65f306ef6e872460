/*
 * Combines the shared RespostaResponse status with lists of approval requests and advances, both
 * null until assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Mobile
{
    public class SelecionarFormaPagamentoResponse
    {
        public RespostaResponse Resposta { get; set; }
        public List<SolicitacoesAprovacaoResponse> SolicitacoesAprovacao { get; set; }
        public List<AdiantamentoResponse> Adiantamentos { get; set; }
    }
}
