using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;

/// <summary>
/// Approves one negotiation, with prompt answers and the optional payment/finance choice.
/// </summary>
public class AprovarPropostaRequest : AprovacaoGerencialPropostaBaseRequest
{
    [Required]
    [Range(1, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
    public int Negociacao { get; set; }

    public string PerguntaVeiculoOutraRevenda { get; set; }
    public string PerguntaClienteNaoPerteceAreaAtuacaoRevenda { get; set; }
    public string PerguntaExisteOutroVeiculoIgualPagoMontadora { get; set; }

    public string PerguntaExisteOutroVeiculoIgualMaisTempoEstoque { get; set; }

    public AgenteFinanceiroRequest AgenteFinanceiro { get; set; }
}

/// <summary>
/// Payment type and finance agent; both null when no financing is chosen.
/// </summary>
public class AgenteFinanceiroRequest
{
    /// <summary>
    /// Recebido no retorno do endpoint 'aprovacao/proposta'
    /// FormaPagamentoLiberada
    /// </summary>
    public int? TipoPagamento { get; set; }

    /// <summary>
    /// Realiza a busca dos modelos financeiros atráves do 'tipoPagamento'
    /// </summary>
    public int? AgenteFinanceiro { get; set; }
}
