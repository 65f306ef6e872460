/*
 * Adds an Empresa number to the BuscaSelRegistro fields it inherits.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroVeiculoSubsidioRequest : BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }
}
