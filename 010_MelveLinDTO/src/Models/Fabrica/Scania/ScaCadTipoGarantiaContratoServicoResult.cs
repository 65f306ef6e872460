namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadTipoGarantiaContratoServicoResult
    {
        public string ScaContratoManutencao { get; set; }
    }
}
