/*
 * Queries a vehicle list by combining the stock filter, the branch and a result window whose start
 * and count are strings.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class BuscarVeiculosRequest
    {
        public FiltroRequest Filtro { get; set; }
        public FilialRequest Filial { get; set; }
        public IntervaloResultadoRequest IntervaloResultado { get; set; }
    }
}
