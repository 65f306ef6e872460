/*
 * Pairs a non-nullable reservation end date with an integer proposal number.
 */
namespace MelveLin.DTO.Models.Veiculo;

public class ObterPropostaVeiculoModel
{
    public DateTime DtaFimReserva { get; set; }
    public int Proposta { get; set; }
}
