/*
 * Pairs a PrecoPublico with a modelo, model year, manufacturing year and cor for one empresa.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloCorModel
    {
        public int Empresa { get; set; }
        public string? Modelo { get; set; }
        public int AnoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public string? Cor { get; set; }
        public decimal PrecoPublico { get; set; }
    }
}
