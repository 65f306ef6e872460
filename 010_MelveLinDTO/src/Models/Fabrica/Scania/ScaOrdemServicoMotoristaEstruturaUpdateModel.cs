/*
 * Pairs new driver entry values with the Empresa, Revenda and Contato key identifying it.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaOrdemServicoMotoristaEstruturaUpdateModel
    {
        public ScaOrdemServicoMotoristaModel NovosDadosRegistro { get; set; }
        public ScaOrdemServicoMotoristaBaseModel IdentificadorRegistro { get; set; }
    }
}
