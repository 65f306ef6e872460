/*
 * Builds the detail lists and the monthly line-chart data for the sales-volume and parts
 * dashboards. The detail methods check a type code, limit the query to the one month of
 * filtro.Data, run the shared report queries and filter the rows in memory. Each private
 * OperaSobre helper turns a start and end date into a list of months with ObterIntervaloAnoMes,
 * picks the report rows whose AnoMes matches each month, and passes each month to a callback that
 * builds up results. The two public volume methods use these monthly figures to fill matching
 * value, date and id lists, then have FuncoesDashboard format the chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class GraficosRelatoriosModulo : BaseModulo
    {
        /// <summary>
        /// Returns the parts-purchase rows for one supplier-source code in the month of
        /// filtro.Data. The tipo string selects which TipoFonte value the rows must have.
        /// </summary>
        public List<RelatorioCompraPecas> ObterDetalhesFornecedoresPecas(FiltroConsultaGraficosModel filtro,
            string tipo)
        {
            // Any code other than T, F or V stops here with a warning-level BeltaroException,
            // before any query runs.
            if (tipo != "T" && tipo != "F" && tipo != "V")
                throw new BeltaroException("Não existe esse tipo de fonte fornecedora.", null, CodigoStatusWarning);

            // The switch maps F to 0, V to 1 and T to 3. The initial 0 is never used on its own,
            // because the guard above only lets these three codes through.
            var validacao = 0;
            switch (tipo)
            {
                case "F":
                    validacao = 0;
                    break;
                case "V":
                    validacao = 1;
                    break;
                case "T":
                    validacao = 3;
                    break;
            }

            // DataInicial and DataFinal are set to the first and last day of filtro.Data's month,
            // so the query covers exactly one calendar month.
            var relatorioCmp = new FiltroRelatorioGraficosModel(filtro)
            {
                DadosConsulta = filtro,
                DataInicial = filtro.Data.PrimeiroDia(),
                DataFinal = filtro.Data.UltimoDia()
            };

            // Filtering happens after the query, so the full month is loaded and only rows whose
            // TipoFonte equals the mapped code are kept.
            return ConsultaRelatorioGraficoCompraPecas(relatorioCmp, false)
                .Where(x => x.TipoFonte == validacao)
                .ToList();
        }

        /// <summary>
        /// Returns parts-stock rows for the month of filtro.Data. E returns every row, O1 and O3
        /// return rows grouped by their Dias value, and filtro.MesesParaCalculo is passed on to the
        /// query.
        /// </summary>
        public List<RelatorioEstoquePecas> ObterDetalhesEstoquePeças(FiltroConsultaGraficosModel filtro, string tipo)
        {
            // Codes other than E, O1 and O3 are rejected with a warning-level exception.
            if (tipo != "E" && tipo != "O1" && tipo != "O3")
                throw new BeltaroException("Não existe esse tipo de estoque de peças.", null, CodigoStatusWarning);

            var relatorioCmp = new FiltroRelatorioGraficosModel(filtro)
            {
                DadosConsulta = filtro,
                DataInicial = filtro.Data.PrimeiroDia(),
                DataFinal = filtro.Data.UltimoDia()
            };

            // E returns the query result without any filtering on Dias.
            if (tipo == "E") return ConsultaRelatorioGraficoEstoquePecas(relatorioCmp, false, filtro.MesesParaCalculo).ToList();

            // O1 keeps rows from 180 up to but not including 360 days, and O3 keeps rows of 360
            // days or more. For example, 200 days falls under O1, while exactly 360 falls only
            // under O3.
            return ConsultaRelatorioGraficoEstoquePecas(relatorioCmp, false, filtro.MesesParaCalculo).Where(x =>
                tipo == "O1" ? x.Dias >= 180 && x.Dias < 360 : x.Dias >= 360).ToList();
        }

        /// <summary>
        /// The origem character is not checked here. It is handed straight to the detailed filter
        /// model, and the query runs with true as its second argument.
        /// </summary>
        public List<RelatorioDetalhadoGraficosModel> ObterDetalhesPizza(FiltroConsultaGraficosModel filtro, char origem)
        {
            var relatorioCmp = new FiltroRelatorioDetalhadoGraficosModel(filtro, origem);
            return ConsultaDetalhesRelatorioGraficos(relatorioCmp, true);
        }

        /// <summary>
        /// Runs cbOperacao once per month between the two dates, in the order ObterIntervaloAnoMes
        /// returns them. A month with no matching rows still gets a call, with an empty sequence.
        /// </summary>
        private void OperaSobreInvervaloMeses(OperaSobreIntervaloMesModel dadosOperacao,
            Action<ResultadoConsultaSobreIntervaloMesModel> cbOperacao)
        {
            var periodo = ObterIntervaloAnoMes(dadosOperacao.DataInicial, dadosOperacao.DataFinal);
            foreach (var item in periodo)
                cbOperacao(new ResultadoConsultaSobreIntervaloMesModel
                {
                    Periodo = new PeriodoMensalModel { Data = item.Data, MesAno = item.MesAno },
                    Relatorio = dadosOperacao.Relatorio.Where(r => r.AnoMes.ToString() == item.Data.ToString("yyyyMM"))
                });
        }

        /// <summary>
        /// Same month-by-month split as OperaSobreInvervaloMeses, but for supplier-purchase rows.
        /// </summary>
        private void OperaSobreInvervaloMesesFornecedoresPecas(OperaSobreIntervaloMesFornecedoresPecasModel dadosOperacao,
            Action<ResultadoConsultaSobreIntervaloFornecedoresPecasMesModel> cbOperacao)
        {
            var periodo = ObterIntervaloAnoMes(dadosOperacao.DataInicial, dadosOperacao.DataFinal);
            foreach (var item in periodo)
                cbOperacao(new ResultadoConsultaSobreIntervaloFornecedoresPecasMesModel
                {
                    Periodo = new PeriodoMensalModel { Data = item.Data, MesAno = item.MesAno },
                    Relatorio = dadosOperacao.Relatorio.Where(r => r.AnoMes.ToString() == item.Data.ToString("yyyyMM"))
                });
        }

        /// <summary>
        /// Splits two sources per month: Relatorio and RelatorioFaturado are each filtered by the
        /// same AnoMes match and passed to the callback together.
        /// </summary>
        private void OperaSobreIntervaloMesesVendasPerdidasTabela(OperaSobreIntervaloMesVendasPerdidasTabela dadosOperacao,
          Action<ResultadoConsultaSobreIntervaloMesVendasPerdidasModel> cbOperacao)
        {
            var periodo = ObterIntervaloAnoMes(dadosOperacao.DataInicial, dadosOperacao.DataFinal);
            foreach (var item in periodo)
                cbOperacao(new ResultadoConsultaSobreIntervaloMesVendasPerdidasModel
                {
                    Periodo = new PeriodoMensalModel { Data = item.Data, MesAno = item.MesAno },
                    Relatorio = dadosOperacao.Relatorio.Where(r => r.AnoMes.ToString() == item.Data.ToString("yyyyMM")),
                    RelatorioFaturado = dadosOperacao.RelatorioFaturado.Where(r => r.AnoMes.ToString() == item.Data.ToString("yyyyMM"))
                });
        }

        /// <summary>
        /// Same month-by-month split for the lost-sales chart, but only Relatorio is filtered.
        /// RelatorioFaturado is not set on the result.
        /// </summary>
        private void OperaSobreIntervaloMesesVendasPerdidasGrafico(OperaSobreIntervaloMesVendasPerdidasGrafico dadosOperacao,
       Action<ResultadoConsultaSobreIntervaloMesVendasPerdidasModel> cbOperacao)
        {
            var periodo = ObterIntervaloAnoMes(dadosOperacao.DataInicial, dadosOperacao.DataFinal);
            foreach (var item in periodo)
                cbOperacao(new ResultadoConsultaSobreIntervaloMesVendasPerdidasModel
                {
                    Periodo = new PeriodoMensalModel { Data = item.Data, MesAno = item.MesAno },
                    Relatorio = dadosOperacao.Relatorio.Where(r => r.AnoMes.ToString() == item.Data.ToString("yyyyMM"))
                });
        }

        /// <summary>
        /// Same month-by-month split for the top-ten chart rows.
        /// </summary>
        private void OperaSobreIntervaloMesesTopDezGrafico(OperaSobreIntervaloMesTopDezGrafico dadosOperacao,
     Action<ResultadoConsultaSobreIntervaloMesTopDezModel> cbOperacao)
        {
            var periodo = ObterIntervaloAnoMes(dadosOperacao.DataInicial, dadosOperacao.DataFinal);
            foreach (var item in periodo)
                cbOperacao(new ResultadoConsultaSobreIntervaloMesTopDezModel
                {
                    Periodo = new PeriodoMensalModel { Data = item.Data, MesAno = item.MesAno },
                    Relatorio = dadosOperacao.Relatorio.Where(r => r.AnoMes.ToString() == item.Data.ToString("yyyyMM"))
                });
        }

        private void OperaSobreIntervaloMesesEstoquePecasGrafico(OperaSobreIntervaloMesEstoquePecas dadosOperacao,
         Action<ResultadoConsultaSobreIntervaloMesEstoquePecasModel> cbOperacao)
        {
            // Both ends are moved forward one month before the months are listed. If the filter
            // covers months M to N, the stock rows are grouped into months M+1 to N+1, and each
            // Periodo shows the shifted month.
            var periodo = ObterIntervaloAnoMes(dadosOperacao.DataInicial.AddMonths(1), dadosOperacao.DataFinal.AddMonths(1));
            foreach (var item in periodo)
                cbOperacao(new ResultadoConsultaSobreIntervaloMesEstoquePecasModel
                {
                    Periodo = new PeriodoMensalModel { Data = item.Data, MesAno = item.MesAno },
                    Relatorio = dadosOperacao.Relatorio.Where(r => r.AnoMes.ToString() == item.Data.ToString("yyyyMM"))
                });
        }

        /// <summary>
        /// Applies cbOperacao to each report in order. A null sequence makes no calls and throws
        /// nothing.
        /// </summary>
        public void OperaSobreRelatoriosGraficos(IEnumerable<RelatorioGraficosModel> relatorios,
            Action<RelatorioGraficosModel> cbOperacao)
        {
            if (relatorios != null)
                foreach (var relatorio in relatorios)
                    cbOperacao(relatorio);
        }

        /// <summary>
        /// Builds the two-series line chart (external counter sales and internal workshop sales)
        /// for the filter's date range.
        /// </summary>
        public GraficoVolumeVendas ObterVolumeDeVendas(FiltroConsultaGraficosModel filtro)
        {
            var relatorioCmp = new FiltroRelatorioGraficosModel(filtro);

            // The overload below returns one VendasBalcao entry and one VendasOficina entry per
            // month, in thousands.
            var volumeDeVenda = ObterVolumeDeVendas(new OperaSobreIntervaloMesModel
            {
                Relatorio = ConsultaRelatoriosGraficos(relatorioCmp),
                DataInicial = relatorioCmp.DataInicial,
                DataFinal = relatorioCmp.DataFinal
            });
            
            GraficoVolumeVendas relatorio = new GraficoVolumeVendas
            {
                VolumeDeVendas = new EstruturaGrafico(), 
                ListaDataVendasExternas = new List<DateTime>(),
                ListaDataVendasInternas = new List<DateTime>(), 
                ListaId = new List<string>()
            };
            
            List<decimal> ListaExterna = new List<decimal>();
            List<decimal> ListaInterna = new List<decimal>();

            DadosGraficoModel volumeVenda = new DadosGraficoModel()
            {
                Dataset = new List<List<decimal>>(), 
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            // A series is drawn only if at least one of its months is non-zero. This count is
            // compared with the list size to find out whether every month is zero.
            List<VendaMensalModel> valoresEmZero = volumeDeVenda.VendasBalcao.Where(x => x.ValorMensal.IsEqual(0)).ToList();
            if (valoresEmZero.Count != volumeDeVenda.VendasBalcao.Count)
            {
                // Only values and dates are added here. The x-axis labels come from the workshop
                // loop below, which produces one entry per month from the same month list.
                foreach (VendaMensalModel item in volumeDeVenda.VendasBalcao)
                {
                    ListaExterna.Add((decimal)item.ValorMensal);
                    relatorio.ListaDataVendasExternas.Add(item.Periodo.Data.Date);
                }

                volumeVenda.Dataset.Add(ListaExterna);
                volumeVenda.LabelsChave.Add("Vendas Externas (Balcão)");
                relatorio.ListaId.Add("P");
            }

            // The workshop series is added when either series has a non-zero month. This ensures
            // the labels and the chart are always built whenever the counter series was added.
            if (volumeDeVenda.VendasOficina.Where(x => x.ValorMensal.IsEqual(0)).ToList().Count != volumeDeVenda.VendasOficina.Count || valoresEmZero.Count != volumeDeVenda.VendasBalcao.Count)
            {
                foreach (VendaMensalModel item in volumeDeVenda.VendasOficina)
                {
                    ListaInterna.Add((decimal)item.ValorMensal);
                    volumeVenda.labels.Add(item.Periodo.MesAno);
                    relatorio.ListaDataVendasInternas.Add(item.Periodo.Data.Date);
                }

                volumeVenda.Dataset.Add(ListaInterna);
                volumeVenda.LabelsChave.Add("Vendas Internas (Oficina)");
                relatorio.ListaId.Add("O");
                
                // If both series are zero in every month, this block is skipped. The method then
                // returns with no Grafico set, an empty ListaId and empty date lists.
                DadosGraficoFormatado grafico = new FuncoesDashboard().MontaDadosGrafico(volumeVenda);
                relatorio.VolumeDeVendas.Grafico = grafico;
                relatorio.VolumeDeVendas.TipoGrafico = "line";
            }

            return relatorio;
        }

        /// <summary>
        /// For each month, takes the two values from CalculaMediaOficinaBalcao, divides each by
        /// 1000 and rounds. The tuple's second value goes to VendasOficina and its first to
        /// VendasBalcao. Math.Round rounds halves to even, so 12500 becomes 12 and 13500 becomes
        /// 14.
        /// </summary>
        private VolumeDeVendaModel ObterVolumeDeVendas(OperaSobreIntervaloMesModel dadosOperacao)
        {
            var volumeVendas = new VolumeDeVendaModel();

            OperaSobreInvervaloMeses(dadosOperacao, resultado =>
            {
                var (valorInterno, valorExterno) = CalculaMediaOficinaBalcao(resultado.Relatorio);

                var venda = new VendaMensalModel
                {
                    Periodo = resultado.Periodo,
                    ValorMensal = Math.Round(valorExterno / 1000)
                };
                volumeVendas.VendasOficina.Add(venda);

                // The counter entry is a clone, so it keeps the same Periodo without sharing the
                // VendaMensalModel object whose ValorMensal is then changed.
                var vendaBalcao = venda.Clone() as VendaMensalModel;
                vendaBalcao.ValorMensal = Math.Round(valorInterno / 1000);
                volumeVendas.VendasBalcao.Add(vendaBalcao);
            });

            return volumeVendas;
        }
        
        /// <summary>
        /// Builds the counter-sales line chart: revenue from the 'P'-filtered report as the
        /// external series, and a second series for the internal side.
        /// </summary>
        public GraficoVolumeVendasAutoService ObterVolumeDeVendasBalcao(FiltroConsultaGraficosModel filtro)
        {
            var relatorioCmp = new FiltroRelatorioGraficosModel(filtro);
            // The month list is computed here as well, to create one zero entry per month for the
            // lucroBruto series below.
            var periodo = ObterIntervaloAnoMes(relatorioCmp.DataInicial, relatorioCmp.DataFinal);

            GraficoVolumeVendasAutoService relatorio = new GraficoVolumeVendasAutoService
            {
                VolumeDeVendas = new EstruturaGrafico(),
                ListaDataVendasExternas = new List<DateTime>(), 
                ListaDataVendasInternas = new List<DateTime>(),
                ListaId = new List<string>()
            };

            List<decimal> ListaExterna = new List<decimal>();
            List<decimal> ListaInterna = new List<decimal>();

            DadosGraficoModel volumeVenda = new DadosGraficoModel()
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            var faturamentoLucroBruto = ObterFaturamentoVsLucroBrutoEmVendasBalcao(new OperaSobreIntervaloMesModel
            {
                Relatorio = ConsultaRelatoriosGraficos(relatorioCmp, 'P'),
                DataInicial = relatorioCmp.DataInicial,
                DataFinal = relatorioCmp.DataFinal
            });

            // Uses the same all-zero check as ObterVolumeDeVendas. Revenue is drawn only if some
            // month is non-zero.
            List<VendaMensalModel> valoresEmZero = faturamentoLucroBruto.Faturamento.Where(x => x.ValorMensal.IsEqual(0))
                .ToList();
            if (valoresEmZero.Count != faturamentoLucroBruto.Faturamento.Count)
            {
                foreach (VendaMensalModel item in faturamentoLucroBruto.Faturamento)
                {
                    ListaExterna.Add((decimal)item.ValorMensal);
                    relatorio.ListaDataVendasExternas.Add(item.Periodo.Data.Date);
                }

                volumeVenda.Dataset.Add(ListaExterna);
                volumeVenda.LabelsChave.Add("Vendas Externas");
                relatorio.ListaId.Add("O");
            }
            
            // Every ValorMensal here is 0, so the first half of the next condition is false. The
            // internal series and the chart are therefore built only when revenue has a non-zero
            // month.
            List<VendaMensalModel> lucroBruto = periodo.Select(i => new VendaMensalModel 
            {
                Periodo = new PeriodoMensalModel { Data = i.Data, MesAno = i.MesAno },
                ValorMensal = 0
            }).ToList();

            if (lucroBruto.Where(x => x.ValorMensal.IsEqual(0)).ToList().Count != lucroBruto.Count || valoresEmZero.Count != faturamentoLucroBruto.Faturamento.Count)
            {
                foreach (VendaMensalModel item in lucroBruto)
                {
                    ListaInterna.Add((decimal)item.ValorMensal);
                    volumeVenda.labels.Add(item.Periodo.MesAno);
                    relatorio.ListaDataVendasInternas.Add(item.Periodo.Data.Date);
                }
                
                volumeVenda.Dataset.Add(ListaInterna);
                volumeVenda.LabelsChave.Add("Vendas Internas");
                relatorio.ListaId.Add("P");

                // Labels come from lucroBruto's periods, so they match the month list even when
                // the revenue series was left out.
                DadosGraficoFormatado grafico = new FuncoesDashboard().MontaDadosGrafico(volumeVenda);
                relatorio.VolumeDeVendas.Grafico = grafico;
                relatorio.VolumeDeVendas.TipoGrafico = "line";
            }
            return relatorio;
        }
    }
}
