/*
 * Internal, so visible only inside this assembly; holds the same fields as VeiModeloCorModel plus
 * a CorExterna.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    internal class VeiModeloCorInternaModel
    {
        public int Empresa { get; set; }
        public string? Modelo { get; set; }
        public int AnoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public string? Cor { get; set; }
        public string? CorExterna { get; set; }
        public decimal PrecoPublico { get; set; }
    }
}
