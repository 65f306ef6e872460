/*
 * Holds twelve display labels for the simulation months, one string each from NomeMes01 to
 * NomeMes12, matching the Mes01 to Mes12 numeric fields of the simulation models by position.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SimulacaoOrdemCompraInputVisiveisModel
    {
        public string NomeMes01 { get; set; }

        public string NomeMes02 { get; set; }
        public string NomeMes03 { get; set; }
        public string NomeMes04 { get; set; }
        public string NomeMes05 { get; set; }
        public string NomeMes06 { get; set; }
        public string NomeMes07 { get; set; }
        public string NomeMes08 { get; set; }
        public string NomeMes09 { get; set; }
        public string NomeMes10 { get; set; }
        public string NomeMes11 { get; set; }
        public string NomeMes12 { get; set; }
    }
}
