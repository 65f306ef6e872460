/*
 * Recall key with seven parts: Empresa, Campanha, a SequenciaInicial to SequenciaFinal range,
 * Modelo, Ano and Planta.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbRecallBaseModel
    {
        public int Empresa { get; set; }
        public string Campanha { get; set; }
        public int SequenciaInicial { get; set; }
        public int SequenciaFinal { get; set; }
        public string Modelo { get; set; }
        public int Ano { get; set; }
        public string Planta { get; set; }
    }
}
