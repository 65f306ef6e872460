/*
 * Adds a long detail id to the inherited service order detail fields.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Results.Fabrica.Ixrano
{
    public class ScaOrdemServicoDetalheModel : ScaOrdemServicoDetalheBaseModel
    {
        public long IdOsDetalhe { get; set; }
    }
}
