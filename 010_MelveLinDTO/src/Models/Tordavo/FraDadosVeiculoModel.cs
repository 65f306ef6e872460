/*
 * Combines in one object the string values that FraSegmento, FraMontadora, FraVeiculoModelo,
 * FraAno, FraVersao and FraSistema each carry one at a time.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public class FraDadosVeiculoModel
    {
        public string Segmento { get; set; }
        public string Montadora { get; set; }
        public string Modelo { get; set; }
        public string Ano { get; set; }
        public string Versao { get; set; }
        public string SistemaId { get; set; }
    }
}
