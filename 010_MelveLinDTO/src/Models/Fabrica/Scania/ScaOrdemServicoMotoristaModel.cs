namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOrdemServicoMotoristaModel : ScaOrdemServicoMotoristaBaseModel
    {
        public string Motorista { get; set; }
        public char MotoristaAusente { get; set; }
        public string MotivoAusencia { get; set; }
        public string Contato { get; set; }
        public int Empresa { get; set; }
        public int NroOs { get; set; }
        public int Revenda { get; set; }
    }
}
