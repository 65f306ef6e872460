/*
 * Pairs a SistemaId with its SistemaNome, both kept as strings.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraSistema
    {
        public string SistemaId { get; set; }
        public string SistemaNome { get; set; }
    }
}
