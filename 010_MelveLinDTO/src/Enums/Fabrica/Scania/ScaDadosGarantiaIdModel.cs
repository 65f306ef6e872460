/*
 * Carries four identifiers for one record: IdGarantia, NroRr, IdManutencao and IdTipoGarantia.
 */
namespace MelveLin.DTO.Enums.Fabrica.Scania
{
    public class ScaDadosGarantiaIdModel
    {
        public int IdGarantia { get; set; }
        public string NroRr { get; set; }
        public int IdManutencao { get; set; }
        public int IdTipoGarantia { get; set; }
    }
}
