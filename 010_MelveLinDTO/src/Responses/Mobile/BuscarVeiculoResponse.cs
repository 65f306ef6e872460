/*
 * Holds a single VeiculoResponse plus a RespostaResponse; either one is null until assigned.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class BuscarVeiculoResponse
    {
        public RespostaResponse Resposta { get; set; }
        public VeiculoResponse Veiculo { get; set; }
    }
}
