/*
 * Holds one ClienteReserva code as a filter value, and it may be null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiReservaPedidoFiltroModel
    {
        public int? ClienteReserva { get; set; }
    }

}
