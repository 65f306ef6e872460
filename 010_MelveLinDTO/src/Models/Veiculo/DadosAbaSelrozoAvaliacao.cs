/*
 * Bundles version, brand and model data from the Selrozo models for one evaluation tab; any of the
 * three may be null.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;

namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosAbaSelrozoAvaliacao
    {
        public DadosAutomakerVersoes? AutomakerVersao { get; set; }
        public ToyAutomakerMarcasModel? AutomakerMarcas { get; set; }
        public ToyAutomakerModelosModel? AutomakerModelos { get; set; }
    }
}
