/*
 * Bundles a vehicle sale proposal's main data with its complementary, CRM and tax parts into one
 * response object.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaVendaVeiculosResponseModel
    {
        public VeiPropostaModel DadosProposta { get; set; }
        public DadosComplementaresPropostaVendaVeiculoModel DadosComplementares { get; set; }
        public VeiPropostaVendaVeiculosCrmModel DadosCrm { get; set; }
        public VeiPropostaVendaVeiculosDadosTributacaoModel DadosTributacaoVeiculo { get; set; }
    }
}
