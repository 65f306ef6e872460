/*
 * CodCliente is a nullable int, so its absence differs from zero; CodVeiculo is text.
 */
namespace MelveLin.DTO.Responses.Veiculo.Proposta.AprovacaoGerencial
{
    public class RenegociarNegociacaoResponse
    {
        public int? CodCliente { get; set; }
        public string CodVeiculo { get; set; }
    }
}
