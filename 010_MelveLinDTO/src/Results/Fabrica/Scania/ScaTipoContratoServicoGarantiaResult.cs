/*
 * Carries two text values, ScaContratoManutencao and GoodWill, for a service warranty.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaTipoContratoServicoGarantiaResult
    {
        public string ScaContratoManutencao { get; set; }
        public string GoodWill { get; set; }
    }
}
