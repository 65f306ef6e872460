/*
 * Adds the FatorGarantia and TipoServico strings to the inherited three-part key.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaFatorGarantiaModel : ScaFatorGarantiaBaseModel
    {
        public string FatorGarantia { get; set; }
        public string TipoServico { get; set; }
    }
}
