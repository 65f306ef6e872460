/*
 * Key for a service order's driver entry: Empresa, Revenda and Contato.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOrdemServicoMotoristaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
