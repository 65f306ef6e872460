/*
 * Pairs ScaOrdemServicoDetalheCodModel new values with a ScaOrdemServicoDetalheBaseModel that
 * identifies the service order detail row.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOrdemServicoDetalheEstruturaUpdateModel
    {
        public ScaOrdemServicoDetalheCodModel NovosDadosRegistro { get; set; }
        public ScaOrdemServicoDetalheBaseModel IdentificadorRegistro { get; set; }
    }
}
