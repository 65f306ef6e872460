/*
 * Validation outcome: an optional success message and a flag, false by default, for opening the
 * advance modal.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class ValidaAlteracaoCondicaoPagamentoResult
{
    public string? MensagemSucesso { get; set; }
    public bool AbreModalAdiantamento { get; set; } = false;
}
