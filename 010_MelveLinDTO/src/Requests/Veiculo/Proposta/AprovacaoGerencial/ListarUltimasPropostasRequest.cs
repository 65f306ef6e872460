/*
 * Identifies a proposal by Empresa, Revenda and Proposta, with the same ranges as
 * AprovacaoGerencialPropostaBaseRequest, plus an IncluirOutrasRevendas string that has no
 * validation.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;

public class ListarUltimasPropostasRequest
{
    [Required]
    [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Empresa { get; set; }

    [Required]
    [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 99")]
    public int Revenda { get; set; }

    [Required]
    [Range(0, 9999999, ErrorMessage = "O valor deve estar entre 1 e 9999999.")]
    public int Proposta { get; set; }

    public string IncluirOutrasRevendas { get; set; }
}
