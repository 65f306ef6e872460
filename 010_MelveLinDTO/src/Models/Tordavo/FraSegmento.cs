/*
 * Wraps one Segmento string, matching the field of the same name in FraDadosVeiculoModel.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraSegmento
    {
        public string Segmento { get; set; }
    }
}
