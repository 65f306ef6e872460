/*
 * Chooses and builds the cost-incidence calculation strategy for one formula line. Create switches
 * on the incidence code and passes the matching private builder the needed parts of an
 * IncidenciaStrategyData bundle. Each builder copies values from the costing data and the formula
 * into a strategy-specific data object and wraps it in a new strategy, so the factory holds no
 * state and every call returns a fresh object. Code "K" gets the net-profit strategy and "8" the
 * rebate strategy. Any other code, null included, falls to the generic strategy, which also
 * receives the code itself.
 */
using MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo;
using MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies;
using MelveLin.DTO.Models.Veiculo.ConsultaCustoVeiculo.Strategies.Implementation;
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.Veiculo.Modulo.ConsultaCustoVeiculo.Strategies
{
    public class VeiculoIncidenciaCalculoStrategyFactory
    {

        /// <summary>
        /// Only this builder reads the request model: the sale value is the request total, while
        /// historical and present cost and value come from the costing data and the formula.
        /// </summary>
        private VeiculoIncidenciaLucroLiquidoStrategy BuildIncidenciaLucroLiquidoStrategy(DadosCalculoCusteioModel dadosCalculoCusteio
            , VeiFormulaCusteioRequestModel formulaCusteioRequest
            , VeiculoFormulaCusteioModel formulaCusteio, decimal percentualVariavel)
        {
            return new VeiculoIncidenciaLucroLiquidoStrategy(
                new VeiculoIncidenciaLucroLiquidoData()
                {
                    ValorVenda = formulaCusteioRequest.Total,
                    PercentualVariavel = percentualVariavel,
                    CustoHistoricoCusteio = dadosCalculoCusteio.CustoHistorico,
                    CustoPresenteCusteio = dadosCalculoCusteio.CustoPresente,
                    ValorPresenteCusteio = dadosCalculoCusteio.ValorPresente,
                    ValorHistoricoFormula = formulaCusteio.ValHistorico,
                    ValorPresenteFormula = formulaCusteio.ValPresente,
                });
        }
        /// <summary>
        /// Passes the identifying keys (company, resale, formula, vehicle, formula line, processing
        /// date) plus the formula's historical and present values and index; no sale value or
        /// date-window fields are passed.
        /// </summary>
        private VeiculoIncidenciaRebateStrategy BuildIncidenciaRebateStrategy(DadosCalculoCusteioModel dadosCalculoCusteio
          , VeiculoFormulaCusteioModel formula
          , int linhaFormula, decimal valorPercentualVariavel)
        {
            return new VeiculoIncidenciaRebateStrategy(
            new VeiculoIncidenciaRebateStrategyData()
            {
                Empresa = dadosCalculoCusteio.Empresa,
                Revenda = dadosCalculoCusteio.Revenda,
                Formula = dadosCalculoCusteio.Formula,
                Veiculo = dadosCalculoCusteio.Veiculo,
                LinhaFormula = linhaFormula,
                DataProcessamento = dadosCalculoCusteio.DataProcessamento,
                ValorPercentualVariavel = valorPercentualVariavel,
                ValorHistoricoFormula = formula.ValHistorico,
                ValorPresenteFormula = formula.ValPresente,
                Indice = formula.Indice
            });
        }

        /// <summary>
        /// Takes the widest set of inputs. Besides the keys shared with the rebate builder, it
        /// passes the auxiliary, end, repurchase and sale dates, the formula's additional sale
        /// days, reference, type and percentage, the deflation flag and the raw incidence code, so
        /// one strategy class can vary by code.
        /// </summary>
        private VeiculoIncidenciaGenericaStrategy BuildIncidenciaGenericaStrategy(DadosCalculoCusteioModel dadosCalculoCusteio
           , VeiculoFormulaCusteioModel formula, int linhaFormula, decimal valorPercentualVariavel
           , bool considerarDeflacao, string incidencia)
        {
            return new VeiculoIncidenciaGenericaStrategy(
                new VeiculoIncidenciaGenericaStrategyData()
                {
                    Empresa = dadosCalculoCusteio.Empresa,
                    Revenda = dadosCalculoCusteio.Revenda,
                    Formula = dadosCalculoCusteio.Formula,
                    Veiculo = dadosCalculoCusteio.Veiculo,
                    LinhaFormula = linhaFormula,
                    DataProcessamento = dadosCalculoCusteio.DataProcessamento,
                    ValorPercentualVariavel = valorPercentualVariavel,
                    ValorHistoricoFormula = formula.ValHistorico,
                    ValorPresenteFormula = formula.ValPresente,
                    DataAuxiliar = dadosCalculoCusteio.DataAux,
                    ConsideraDeflacao = considerarDeflacao,
                    DataFim = dadosCalculoCusteio.DataFim,
                    DataRecompra = dadosCalculoCusteio.DataRecompra,
                    DataVenda = dadosCalculoCusteio.DataVenda,
                    DiasAdicionaisVendaFormula = formula.DiasAdicionaisVenda,
                    Incidencia = incidencia,
                    Referencia = formula.Referencia,
                    Tipo = formula.Tipo,
                    PercentualFormula = formula.Percentual
                });
        }

        /// <summary>
        /// Example: Create("8", data) builds a rebate strategy from data.LinhaFormula and
        /// data.PercentualVariavel and ignores DadosRequest and ConsiderarDeflacao, while
        /// Create("K", data) ignores LinhaFormula. Matching is exact and case-sensitive, so "k"
        /// goes to the generic strategy.
        /// </summary>
        public IVeiculoIncidenciaCalculoStrategy Create(string incidencia, IncidenciaStrategyData data)
        {
            switch (incidencia)
            {
                case "K":
                    {
                        return BuildIncidenciaLucroLiquidoStrategy(data.DadosCalculoCusteio, data.DadosRequest, data.Formula, data.PercentualVariavel);
                    }
                case "8":
                    {
                        return BuildIncidenciaRebateStrategy(data.DadosCalculoCusteio, data.Formula, data.LinhaFormula, data.PercentualVariavel);
                    }
                default:
                    {
                        return BuildIncidenciaGenericaStrategy(data.DadosCalculoCusteio, data.Formula, data.LinhaFormula, data.PercentualVariavel, data.ConsiderarDeflacao, incidencia);
                    }
            }
        }
    }
}
