/*
 * Pairs a FraVeiculoResponse with an integer counter that defaults to 0.
 */
namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraVeiculoPlacaResponse
    {
        public FraVeiculoResponse Veiculo { get; set; }
        public int ConsultasRestantesMesTordavo { get; set; }
    }
}
