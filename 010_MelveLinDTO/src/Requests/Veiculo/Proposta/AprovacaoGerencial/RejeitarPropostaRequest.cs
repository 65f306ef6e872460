using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;

/// <summary>
/// Rejects one negotiation of a proposal, with optional answers to prompts and rejection details.
/// </summary>
public class RejeitarPropostaRequest : AprovacaoGerencialPropostaBaseRequest
{
    /// <summary>
    /// Obs: Esse sistema aceitava antigamente mais de uma negociação no CAR_ORCAMENTOS,
    /// mas pelo que parece nunca foi implementada nenhuma funcionalidade para rejeitar mais de uma per vez.
    /// ConectNegociacoesAprovadas - Retorno na propriedade 'negociacao'
    /// </summary>
    [Required]
    [Range(1, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
    public int Negociacao { get; set; }

    /// <summary>
    /// Answers to confirmation prompts shown during rejection.
    /// </summary>
    public string PerguntaVeiculoOutraRevenda { get; set; }

    public string PerguntaExcluirChecklistVeiculo { get; set; }

    public string PerguntaRejeitarTodasPropostasRelacionadas { get; set; }

    /// <summary>
    /// List of related proposals, sent as one string.
    /// </summary>
    public string PropostasRelacionadas { get; set; }

    public AcaoRejeicaoRequest AcaoRejeicao { get; set; }

    public IncomingOrderRequest IncomingOrder { get; set; }
    
}

/// <summary>
/// Rejection action code with its description and an optional lost-sale reason.
/// </summary>
public class AcaoRejeicaoRequest
{
    public int AcaoRejeitar { get; set; }
    public string DescricaoRejeicao { get; set; }

    public int? MotivoVendaPerdida { get; set; }
}

/// <summary>
/// Carries the cancellation reason.
/// </summary>
public class IncomingOrderRequest
{
    public string MotivoCancelamento { get; set; }
}
