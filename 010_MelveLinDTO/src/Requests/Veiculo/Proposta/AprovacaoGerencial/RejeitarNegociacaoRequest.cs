/*
 * Extends the inherited keys with a Negociacao in the range 1 to 99999 and one unvalidated string,
 * PerguntaVeiculoOutraRevenda.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;
public class RejeitarNegociacaoRequest : AprovacaoGerencialPropostaBaseRequest
{
    [Required]
    [Range(1, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
    public int Negociacao { get; set; }

    public string PerguntaVeiculoOutraRevenda { get; set; }
}
