/*
 * The efficiency of a mechanic, kept as a string, with a nullable integer percentage, a record
 * number and TipoSelrozo.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiEficienciaMecanicoModel
    {
        public int? PercentualEficiencia { get; set; }
        public int NroRegistro { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Mecanico { get; set; }
        public string TipoSelrozo { get; set; }
    }
}
