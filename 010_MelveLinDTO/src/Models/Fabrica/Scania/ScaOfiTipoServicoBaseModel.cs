/*
 * Service type key: Empresa, Revenda and the TipoServico code as text.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOfiTipoServicoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoServico { get; set; }
    }
}
