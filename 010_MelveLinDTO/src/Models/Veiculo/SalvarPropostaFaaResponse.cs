/*
 * Proposal number and contact id returned after a save; Contato is long here, unlike the int
 * Contato in SalvarNegociacaoFaa.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class SalvarPropostaFaaResponse
{
    public int Proposta { get; set; }
    public long Contato { get; set; }
}
