/*
 * Adds to the inherited keys a required Negociacao between 1 and 99999, along with two unvalidated
 * Pergunta strings.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;

public class ReabrirPropostaRequest : AprovacaoGerencialPropostaBaseRequest
{
    [Required]
    [Range(1, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
    public int Negociacao { get; set; }

    public string PerguntaVeiculoOutraRevenda { get; set; }

    public string PerguntaLiberarPropostaEnviadaFIAvonale { get; set; }
}
