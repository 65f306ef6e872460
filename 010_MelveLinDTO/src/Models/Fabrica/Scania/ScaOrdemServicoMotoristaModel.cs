namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOrdemServicoMotoristaModel : ScaOrdemServicoMotoristaBaseModel
    {
        public string Motorista { get; set; }
        public char MotoristaAusente { get; set; }
        public string MotivoAusencia { get; set; }
    }
}
