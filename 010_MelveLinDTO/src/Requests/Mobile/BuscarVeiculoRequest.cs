/*
 * Looks up one vehicle by chassis and plate; here the branch is a flat code, not a FilialRequest.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class BuscarVeiculoRequest
    {
        public string CodigoFilial { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
    }
}
