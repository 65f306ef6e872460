/*
 * Extends the inherited keys with a Negociacao whose Range rejects 0, so a missing value fails
 * validation, and adds three unvalidated Pergunta strings.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;

public class RenegociarNegociacaoRequest : AprovacaoGerencialPropostaBaseRequest
{
    [Required]
    [Range(1, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
    public int Negociacao { get; set; }

    public string PerguntaVeiculoOutraRevenda { get; set; }
    public string PerguntaReabrirPropostaPendente { get; set; }
    public string PerguntaRejeitarNegociacaoAprovada { get; set; }
}
