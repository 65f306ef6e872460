/*
 * Computes a two-part incidence whose PI part comes from the supplied module's BuscaIncidencia
 * lookup, fed with the stored vehicle, formula, company and date data. The sale part starts at
 * zero, so the shared percentage scaling leaves it at zero.
 */
using System;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies.Implementation
{
    public class VeiculoIncidenciaRebateStrategy : IVeiculoIncidenciaCalculoStrategy
    {
        private readonly VeiculoIncidenciaRebateStrategyData _data;

        public VeiculoIncidenciaRebateStrategy(VeiculoIncidenciaRebateStrategyData data)
        {
            _data = data;
        }

        public (decimal, decimal) Execute(IVeiculoCompartilhadoModulo modulo = null)
        {
            // This strategy depends on the module for its lookup, so a null module throws before
            // any work is done.
            if (modulo == null)
                throw new ArgumentNullException(nameof(modulo));

            decimal valorIncidenciaVenda = default;

            BuscaIncidenciaData incidenciaData = new BuscaIncidenciaData(_data.Veiculo, _data.Formula, _data.Empresa, _data.Revenda, _data.LinhaFormula, _data.ValorPercentualVariavel, _data.DataProcessamento, false, "", null);

            decimal valorIncidenciaPI = modulo.BuscaIncidencia(incidenciaData);

            // This is the same -999999999 check as the other strategy: a lookup result of 800 with
            // percentage 50 returns (400, 0).
            if (_data.ValorPercentualVariavel != -999999999)
            {
                valorIncidenciaVenda = (valorIncidenciaVenda * _data.ValorPercentualVariavel / 100);
                valorIncidenciaPI = (valorIncidenciaPI * _data.ValorPercentualVariavel / 100);
            }

            return (valorIncidenciaPI, valorIncidenciaVenda);
        }
    }
}
