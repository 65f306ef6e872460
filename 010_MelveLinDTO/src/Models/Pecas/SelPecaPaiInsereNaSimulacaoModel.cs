/*
 * Extends the selection insert request with the parameters of a simulation.
 */
namespace MelveLin.DTO.Models.Pecas
{

    public class SelPecaPaiInsereNaSimulacaoModel : SelPecaPaiInsereNaSelecaoModel
    {
        public SelPecaPaiParametrosSimulacaoModel ParametrosSimulacao { get;  set; }
    }
}
