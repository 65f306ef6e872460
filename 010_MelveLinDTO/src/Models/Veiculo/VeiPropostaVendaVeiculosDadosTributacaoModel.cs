/*
 * Holds four integer tax settings, for vehicle, freight, insurance and optional items.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPropostaVendaVeiculosDadosTributacaoModel
    {
        public int TributaVeiculo { get; set; }
        public int TributaFrete { get; set; }
        public int TributaSeguro { get; set; }
        public int TributaOpcionais { get; set; }
    }
}
