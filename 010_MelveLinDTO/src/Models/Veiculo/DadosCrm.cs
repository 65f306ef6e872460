/*
 * Carries a Molicar code, a model year and a model name.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosCrm
    {
        public string Molicar { get; set; }
        public int? AnoModelo { get; set; }
        public string Modelo { get; set; }
    }
}
