/*
 * Extends FiltroSelRegVeiModelo with one extra string filter, NovoUsado.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class FiltroSelRegVeiModeloComNovoUsado : FiltroSelRegVeiModelo
    {
        public string NovoUsado { get; set; }
    }
}
