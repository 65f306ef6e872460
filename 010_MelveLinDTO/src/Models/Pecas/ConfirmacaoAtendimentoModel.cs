/*
 * Holds the result of confirming a service. Two booleans flag follow-up steps, the adjudication
 * flow and the payment-conditions modal. Two optional messages report an error or a success, and a
 * nullable list holds the items that need a ProvidenciaItemAtendimentoModel.
 */
using MelveLin.DTO.Models.Atendimentos;

namespace MelveLin.DTO.Models.Pecas;

public class ConfirmacaoAtendimentoModel
{
    public bool IniciarFluxoAdjudicacao { get; set; }
    public bool AbrirModalCondicoesPagamento { get; set; }
    public string? MensagemErro { get; set; }
    public string? MensagemSucesso { get; set; }
    public List<ProvidenciaItemAtendimentoModel>? ItensParaSolicitarProvidencia { get; set; }
}
