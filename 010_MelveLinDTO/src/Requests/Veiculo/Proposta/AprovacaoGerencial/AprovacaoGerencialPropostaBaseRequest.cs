/*
 * Base class for the Aprovar, Reabrir, Rejeitar and Renegociar requests, which inherit its three
 * keys Empresa, Revenda and Proposta along with their DataAnnotations ranges.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;

public class AprovacaoGerencialPropostaBaseRequest
{
    /// <summary>
    /// Required cannot fail on a non-nullable int, so the Range does the check: a missing Empresa
    /// becomes 0 and is rejected.
    /// </summary>
    [Required]
    [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Empresa { get; set; }

    [Required]
    [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 99")]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "O valor deve estar entre 1 e 9999999.")]
    public int Proposta { get; set; }
}
