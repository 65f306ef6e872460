/*
 * Driver entry of a service order: optional Motorista, a one-character absence flag, an optional
 * absence reason, and NroOs.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOrdemServicoMotoristaModel : ScaOrdemServicoMotoristaBaseModel
    {
        public int? Motorista { get; set; }
        public char MotoristaAusente { get; set; }
        public int? MotivoAusencia { get; set; }
        public int NroOs { get; set; }
    }
}
