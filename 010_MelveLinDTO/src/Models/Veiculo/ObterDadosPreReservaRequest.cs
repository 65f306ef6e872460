/*
 * Identifies one record by Empresa, Revenda and IdPreReserva.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterDadosPreReservaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int IdPreReserva { get; set; }
    }
}
