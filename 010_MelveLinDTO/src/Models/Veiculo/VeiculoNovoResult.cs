/*
 * A nullable NovoUsado char plus a Marca string for a vehicle.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculoNovoResult
    {
        public char? NovoUsado { get; set; }
        public string Marca { get; set; }
    }
}
