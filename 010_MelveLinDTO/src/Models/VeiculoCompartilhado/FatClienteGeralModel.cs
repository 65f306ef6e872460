/*
 * Carries four client fields with no validation attributes; only PctIRVeiculos and
 * IcmsComoDesconto are declared nullable.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class FatClienteGeralModel
    {
        public char FisJur { get; set; }
        public string NomeCliente { get; set; }
        public double? PctIRVeiculos { get; set; }
        public char? IcmsComoDesconto { get; set; }
    }
}
