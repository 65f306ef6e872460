/*
 * Pairs new service type values with the Empresa, Revenda and TipoServico key.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOfiTipoServicoEstruturaUpdateModel
    {
        public ScaOfiTipoServicoModel NovosDadosRegistro { get; set; }
        public ScaOfiTipoServicoBaseModel IdentificadorRegistro { get; set; }
    }
}
