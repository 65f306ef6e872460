/*
 * Computes two incidence amounts from the stored data: sale value minus historical cost, and
 * present value minus present cost. Both can then be scaled by a percentage, and the module
 * argument is never read.
 */
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies.Implementation
{
    public class VeiculoIncidenciaLucroLiquidoStrategy : IVeiculoIncidenciaCalculoStrategy
    {
        private readonly VeiculoIncidenciaLucroLiquidoData _data;

        public VeiculoIncidenciaLucroLiquidoStrategy(VeiculoIncidenciaLucroLiquidoData data)
        {
            _data = data;
        }

        public (decimal, decimal) Execute(IVeiculoCompartilhadoModulo modulo = null)
        {
            decimal valorIncidenciaVenda = _data.ValorVenda - _data.CustoHistoricoCusteio;

            decimal valorIncidenciaPI = _data.ValorPresenteCusteio - _data.CustoPresenteCusteio;


            // When PercentualVariavel equals -999999999, the raw differences are returned
            // unscaled; otherwise both are scaled, so a difference of 1000 at 25 becomes 250.
            if (_data.PercentualVariavel != -999999999) {
                valorIncidenciaVenda = (valorIncidenciaVenda * _data.PercentualVariavel / 100);
                valorIncidenciaPI = (valorIncidenciaPI * _data.PercentualVariavel / 100);
            }

            // The tuple holds the PI amount first and the sale amount second.
            return (valorIncidenciaPI, valorIncidenciaVenda);
        }
    }
}
