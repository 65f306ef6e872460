/*
 * Turns one parts report ('P') into monthly chart series for the counter-sales dashboard. Each
 * public method converts the filter, fetches the report and hands it to a private aggregator. The
 * aggregator walks the date range through OperaSobreInvervaloMeses and appends one
 * VendaMensalModel per month to parallel lists. The public method then packs the lists into
 * DadosGraficoModel objects, skipping series that are zero in every month, and calls
 * FuncoesDashboard.MontaDadosGrafico. A chart's Grafico and TipoGrafico are set only inside the
 * branch that adds its last series, so a skipped chart comes back as an empty EstruturaGrafico.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.VEP;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class GraficosRelatoriosModulo : BaseModulo
    {
        /// <summary>
        /// Builds two line charts: a lucro bruto percentage chart, and a revenue chart in R$
        /// thousands that also carries lucro bruto. If the percentage series is zero everywhere,
        /// both charts stay empty, even when revenue is not zero.
        /// </summary>
        public GraficoFaturamentoVsLucroBrutoEmVendasBalcao ObterFaturamentoVsLucroBrutoEmVendasBalcao(FiltroConsultaGraficosModel filtro)
        {
            // FiltroRelatorioGraficosModel supplies the DataInicial/DataFinal that bound the
            // monthly walk, and it is also the filter used to query the report.
            var filtroAux = new FiltroRelatorioGraficosModel(filtro);

            // Calls the overload without forca, so rows of every Forca value count toward the
            // totals.
            var vendasBalcao = ObterFaturamentoVsLucroBrutoEmVendasBalcao(
                new OperaSobreIntervaloMesModel
                {
                    Relatorio = ConsultaRelatoriosGraficos(filtroAux, 'P'), // Pecas
                    DataInicial = filtroAux.DataInicial,
                    DataFinal = filtroAux.DataFinal
                });

            List<decimal> datasetFaturamento = new List<decimal>(), datasetLucroBruto = new List<decimal>(), datasetPercLucroBruto = new List<decimal>();
            GraficoFaturamentoVsLucroBrutoEmVendasBalcao GraficoFaturamentoVsLucroBruto = new GraficoFaturamentoVsLucroBrutoEmVendasBalcao
            {
                PercentualLucroBruto = new EstruturaGrafico(),
                GraficoFaturamento = new EstruturaGrafico()
            };
            DadosGraficoModel dadosGraficoModel = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            // Counts zero months and compares with the total. An empty list also passes as
            // all-zero (0 == 0), so it skips both charts the same way [0, 0, 0] does.
            if (!(vendasBalcao.PercentualLucroBruto.Where(x => x.ValorMensal.IsEqual(0.0)).ToList().Count == vendasBalcao.PercentualLucroBruto.Count))
            {
                foreach (VendaMensalModel item in vendasBalcao.PercentualLucroBruto)
                {
                    datasetPercLucroBruto.Add((decimal)item.ValorMensal);
                    // These labels serve only the percentage chart; the second chart collects its
                    // own labels in the revenue loop below.
                    dadosGraficoModel.labels.Add(item.Periodo.MesAno);
                }
                dadosGraficoModel.Dataset.Add(datasetPercLucroBruto);
                dadosGraficoModel.LabelsChave.Add("Lucro Bruto (%)");
                var datasetsPercentualLucroBruto = new FuncoesDashboard().MontaDadosGrafico(dadosGraficoModel);
                GraficoFaturamentoVsLucroBruto.PercentualLucroBruto.Grafico = datasetsPercentualLucroBruto;
                GraficoFaturamentoVsLucroBruto.PercentualLucroBruto.TipoGrafico = "line";

                DadosGraficoModel dadosGraficoModel2 = new DadosGraficoModel
                {
                    Dataset = new List<List<decimal>>(),
                    labels = new List<string>(),
                    TipoGrafico = "line",
                    LabelsChave = new List<string>()
                };

                // Kept in a variable because the same all-zero test is reused in the revenue
                // condition below.
                var lucroBruto = vendasBalcao.LucroBruto.Where(x => x.ValorMensal.IsEqual(0.0)).ToList();

                // Lucro bruto is added before revenue, so when present it is dataset 0 and revenue
                // is dataset 1.
                if (!(lucroBruto.Count == vendasBalcao.LucroBruto.Count))
                {
                    foreach (VendaMensalModel item in vendasBalcao.LucroBruto)
                        datasetLucroBruto.Add((decimal)item.ValorMensal);

                    dadosGraficoModel2.Dataset.Add(datasetLucroBruto);
                    dadosGraficoModel2.LabelsChave.Add("Lucro Bruto (R$)");
                }

                // The negated AND skips revenue only when revenue and lucro bruto are both zero in
                // every month. If revenue is all zero but lucro bruto is not, a revenue series of
                // zeros is still added. This branch is the only place labels are added and
                // MontaDadosGrafico runs for the second chart.
                if (!(vendasBalcao.Faturamento.Where(x => x.ValorMensal.IsEqual(0.0)).ToList().Count == vendasBalcao.Faturamento.Count && lucroBruto.Count == vendasBalcao.LucroBruto.Count))
                {
                    foreach (VendaMensalModel item in vendasBalcao.Faturamento)
                    {
                        datasetFaturamento.Add((decimal)item.ValorMensal);
                        dadosGraficoModel2.labels.Add(item.Periodo.MesAno);
                    }
                    dadosGraficoModel2.Dataset.Add(datasetFaturamento);
                    dadosGraficoModel2.LabelsChave.Add("Faturamento (R$)");

                    var datasets = new FuncoesDashboard().MontaDadosGrafico(dadosGraficoModel2);
                    GraficoFaturamentoVsLucroBruto.GraficoFaturamento.Grafico = datasets;
                    GraficoFaturamentoVsLucroBruto.GraficoFaturamento.TipoGrafico = "line";
                }
            }
            return GraficoFaturamentoVsLucroBruto;
        }

        /// <summary>
        /// Aggregates one month at a time. When forca is null, every row counts; otherwise only
        /// rows whose Forca matches count. Each month appends exactly one entry to each of
        /// Faturamento, PercentualLucroBruto and LucroBruto, so the three lists stay index-aligned
        /// by month.
        /// </summary>
        private FaturamentoVsLucroBrutoEmVendasBalcaoModel ObterFaturamentoVsLucroBrutoEmVendasBalcao(OperaSobreIntervaloMesModel operacao, char? forca = null)
        {
            var vendasBalcao = new FaturamentoVsLucroBrutoEmVendasBalcaoModel();

            OperaSobreInvervaloMeses(operacao, resultado =>
            {
                // The totals are reset inside the per-month callback, so sums never carry over
                // between months.
                double percLucroBruto = 0, faturamento = 0, lucroBruto = 0;

                OperaSobreRelatoriosGraficos(resultado.Relatorio, r =>
                {
                    // Both sides are cast to int? so the char code is compared. A null forca makes
                    // the left comparison false, and the second test then accepts the row.
                    if ((int?)r.Forca == (int?)forca || (forca == null))
                    {
                        faturamento += r.ValorTotal;
                        lucroBruto += r.LucroBruto;
                    }
                });

                // Stored in thousands. Math.Round(double) rounds halves to even: 12,500 becomes
                // 12.5, which rounds to 12, while 13,500 becomes 14.
                var cloneFaturamento = new VendaMensalModel
                {
                    Periodo = resultado.Periodo,
                    ValorMensal = Math.Round(faturamento / 1000)
                };

                vendasBalcao.Faturamento.Add(cloneFaturamento);

                // Only positive revenue is divided, so months with zero or negative revenue keep a
                // 0 percentage. Example: lucro bruto 3,000 and revenue 12,000 give round(300000 /
                // 12000) = 25.
                if (faturamento > 0) percLucroBruto = Math.Round((lucroBruto * 100) / faturamento);
                // Each entry starts from a Clone of the previous one and then gets its own
                // ValorMensal, so the three entries for a month share its Periodo.
                var clonePercLucrobruto = cloneFaturamento.Clone() as VendaMensalModel;
                // A NaN percentage is written as 0.
                clonePercLucrobruto.ValorMensal = double.IsNaN(percLucroBruto) ? 0 : percLucroBruto;
                vendasBalcao.PercentualLucroBruto.Add(clonePercLucrobruto);

                var cloneLucroBruto = clonePercLucrobruto.Clone() as VendaMensalModel;
                // Unlike the percentage, lucro bruto is scaled to thousands like revenue, so both
                // fit on the same R$ chart.
                cloneLucroBruto.ValorMensal = Math.Round(lucroBruto / 1000);
                vendasBalcao.LucroBruto.Add(cloneLucroBruto);
            });
            return vendasBalcao;
        }

        /// <summary>
        /// Builds one line chart of monthly revenue split by sales channel: tele-peças, atendimento
        /// balcão and vendedor externo. A channel whose months are all zero is left out; the
        /// datasets keep the order tele-peças, balcão, externo, minus any omitted.
        /// </summary>
        public EstruturaGrafico ObterFaturamentoPorForcaDeVendasBalcao(FiltroConsultaGraficosModel filtro)
        {
            var filtroAux = new FiltroRelatorioGraficosModel(filtro);

            var vendasBalcao = ObterFaturamentoPorForcaDeVendasBalcao(
                new OperaSobreIntervaloMesModel
                {
                    Relatorio = ConsultaRelatoriosGraficos(filtroAux, 'P'), // Pecas
                    DataInicial = filtroAux.DataInicial,
                    DataFinal = filtroAux.DataFinal
                });

            List<decimal> datasetFaturamentoTelepecas = new List<decimal>(), datasetFaturamentoAtendimentoBalcao = new List<decimal>(), datasetFaturamentoVendedorEx = new List<decimal>();
            DadosGraficoModel dadosGraficoModel = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            EstruturaGrafico GraficoFaturamentoConsultaVendasBalcao = new EstruturaGrafico();
            var faturamentoTelepecas = vendasBalcao.FaturamentoTelepecas.Where(x => x.ValorMensal.IsEqual(0.0)).ToList();

            // Same all-zero test as elsewhere; an empty list counts as all zero.
            if (faturamentoTelepecas.Count != vendasBalcao.FaturamentoTelepecas.Count)
            {
                foreach (VendaMensalModel item in vendasBalcao.FaturamentoTelepecas)
                    datasetFaturamentoTelepecas.Add((decimal)item.ValorMensal);

                dadosGraficoModel.Dataset.Add(datasetFaturamentoTelepecas);
                dadosGraficoModel.LabelsChave.Add("Faturamento Tele-peças (R$)");
            }

            var faturamentoAtendimentoBalcao = vendasBalcao.FaturamentoAtendimentoBalcao.Where(x => x.ValorMensal.IsEqual(0.0)).ToList();

            if (!(faturamentoAtendimentoBalcao.Count == vendasBalcao.FaturamentoAtendimentoBalcao.Count))
            {
                foreach (VendaMensalModel item in vendasBalcao.FaturamentoAtendimentoBalcao)
                    datasetFaturamentoAtendimentoBalcao.Add((decimal)item.ValorMensal);

                dadosGraficoModel.Dataset.Add(datasetFaturamentoAtendimentoBalcao);
                dadosGraficoModel.LabelsChave.Add("Faturamento Balcão de Atendimento (R$)");
            }

            // The vendedor externo series, the labels and the chart itself come only from this
            // branch. It runs unless all three channels are zero everywhere, so externo can appear
            // as a series of zeros next to a nonzero channel.
            if (!(vendasBalcao.FaturamentoVendedorExterno.Where(x => x.ValorMensal.IsEqual(0.0)).ToList().Count == vendasBalcao.FaturamentoVendedorExterno.Count && faturamentoAtendimentoBalcao.Count == vendasBalcao.FaturamentoAtendimentoBalcao.Count && faturamentoTelepecas.Count == vendasBalcao.FaturamentoTelepecas.Count))
            {
                foreach (VendaMensalModel item in vendasBalcao.FaturamentoVendedorExterno)
                {
                    datasetFaturamentoVendedorEx.Add((decimal)item.ValorMensal);
                    dadosGraficoModel.labels.Add(item.Periodo.MesAno);
                }
                dadosGraficoModel.Dataset.Add(datasetFaturamentoVendedorEx);
                dadosGraficoModel.LabelsChave.Add("Faturamento Vendedor Externo (R$)");

                var datasets = new FuncoesDashboard().MontaDadosGrafico(dadosGraficoModel);
                GraficoFaturamentoConsultaVendasBalcao.Grafico = datasets;
                GraficoFaturamentoConsultaVendasBalcao.TipoGrafico = "line";
            }
            return GraficoFaturamentoConsultaVendasBalcao;
        }

        /// <summary>
        /// Splits each month's rows by Forca code: 'B' goes to atendimento balcão, 'E' to vendedor
        /// externo and 'T' to tele-peças. Rows with any other code are ignored, so the three sums
        /// can be less than the month's total revenue.
        /// </summary>
        private FaturamentoPorForcaDeVendasBalcao ObterFaturamentoPorForcaDeVendasBalcao(OperaSobreIntervaloMesModel operacao)
        {
            var forcaVendas = new FaturamentoPorForcaDeVendasBalcao();

            OperaSobreInvervaloMeses(operacao, resultado =>
            {
                double fatTelepecas = 0, fatAtendimentoBalcao = 0, fatVendedorExterno = 0;

                OperaSobreRelatoriosGraficos(resultado.Relatorio, r =>
                {
                    char v = r.Forca;
                    switch (v)
                    {
                        case 'B':
                            fatAtendimentoBalcao += r.ValorTotal;
                            break;
                        case 'E':
                            fatVendedorExterno += r.ValorTotal;
                            break;
                        case 'T':
                            fatTelepecas += r.ValorTotal;
                            break;
                    }
                });

                // Same thousands scaling and half-to-even rounding as the revenue aggregator; the
                // three entries are then chained through Clone to share the Periodo.
                var cloneFatTelepecas = new VendaMensalModel
                {
                    Periodo = resultado.Periodo,
                    ValorMensal = Math.Round(fatTelepecas / 1000)
                };

                forcaVendas.FaturamentoTelepecas.Add(cloneFatTelepecas);

                var cloneBalcao = cloneFatTelepecas.Clone() as VendaMensalModel;
                cloneBalcao.ValorMensal = Math.Round(fatAtendimentoBalcao / 1000);
                forcaVendas.FaturamentoAtendimentoBalcao.Add(cloneBalcao);

                var cloneVendaExterna = cloneBalcao.Clone() as VendaMensalModel;
                cloneVendaExterna.ValorMensal = Math.Round(fatVendedorExterno / 1000);
                forcaVendas.FaturamentoVendedorExterno.Add(cloneVendaExterna);
            });
            return forcaVendas;
        }

        /// <summary>
        /// Returns a performance line chart and an objetivo vs realizado bar chart. A null forca
        /// covers all rows, while 'B', 'T' or 'E' restricts them to one channel.
        /// ListaDataVendasObjetivo, ListaDataVendasRealizadas and ListaIdBarras describe the bars
        /// for the caller.
        /// </summary>
        public GraficoConsultaVendasObjetivosVsRealizadas ObjetivoVendasEVendasRealizadasBalcao(FiltroConsultaGraficosModel filtro, char? forca)
        {
            var filtroAux = new FiltroRelatorioGraficosModel(filtro);

            var vendasBalcao = ObjetivoVendasRealizadosGeral(new OperaSobreIntervaloMesModel
            {
                Relatorio = ConsultaRelatoriosGraficos(filtroAux, 'P'), // Pecas
                DataInicial = filtroAux.DataInicial,
                DataFinal = filtroAux.DataFinal
            }, filtro, forca);
            GraficoConsultaVendasObjetivosVsRealizadas consultaVendasBalcao = new GraficoConsultaVendasObjetivosVsRealizadas
            {
                VendasObjetivoVsRealizadas = new EstruturaGrafico(),
                Performances = new EstruturaGrafico(),
                ListaDataVendasObjetivo = new List<DateTime>(),
                ListaDataVendasRealizadas = new List<DateTime>(),
                ListaIdBarras = new List<int>()
            };
            List<decimal> datasetObjetivo = new List<decimal>(), datasetRealizado = new List<decimal>(), datasetPerformances = new List<decimal>();

            string labelPerformances = "";

            // A forca other than 'B', 'T' or 'E' falls through the switch and leaves the
            // performance label as an empty string.
            if (forca != null)
            {
                switch (forca)
                {
                    case 'B':
                        labelPerformances = "Performance Balcão de Atendimento (%)";
                        break;
                    case 'T':
                        labelPerformances = "Performance Tele-Peças (%)";
                        break;
                    case 'E':
                        labelPerformances = "Performance dos Vendedores Externos (%)";
                        break;
                }
            }
            else
                labelPerformances = "Performance DN (%)";


            DadosGraficoModel dadosGraficoModelPerformance = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            var performance = vendasBalcao.Performances.Where(x => x.ValorMensal.IsEqual(0.0)).ToList();
            // The performance chart is filled only when at least one month has a nonzero
            // performance; otherwise consultaVendasBalcao.Performances stays an empty
            // EstruturaGrafico.
            if (!(performance.Count == vendasBalcao.Performances.Count))
            {
                foreach (VendaMensalModel item in vendasBalcao.Performances)
                {
                    datasetPerformances.Add((decimal)item.ValorMensal);
                    dadosGraficoModelPerformance.labels.Add(item.Periodo.MesAno);

                }
                dadosGraficoModelPerformance.Dataset.Add(datasetPerformances);
                dadosGraficoModelPerformance.LabelsChave.Add(labelPerformances);

                var datasetsPerformances = new FuncoesDashboard().MontaDadosGrafico(dadosGraficoModelPerformance);
                consultaVendasBalcao.Performances.Grafico = datasetsPerformances;
                consultaVendasBalcao.Performances.TipoGrafico = "line";
            }

            DadosGraficoModel dadosGraficoModel = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "bar",
                LabelsChave = new List<string>()
            };

            var objetivo = vendasBalcao.Objetivos.Where(x => x.ValorMensal.IsEqual(0.0)).ToList();
            // When the objetivo series is shown it is bar id 0, and its dates go to
            // ListaDataVendasObjetivo using the date part only.
            if (objetivo.Count != vendasBalcao.Objetivos.Count)
            {
                foreach (VendaMensalModel item in vendasBalcao.Objetivos)
                {
                    datasetObjetivo.Add((decimal)item.ValorMensal);
                    consultaVendasBalcao.ListaDataVendasObjetivo.Add(item.Periodo.Data.Date);
                }
                dadosGraficoModel.Dataset.Add(datasetObjetivo);
                dadosGraficoModel.LabelsChave.Add("Objetivo (R$)");
                consultaVendasBalcao.ListaIdBarras.Add(0);
            }

            var realizado = vendasBalcao.Realizados.Where(x => x.ValorMensal.IsEqual(0.0)).ToList();
            // Realizado is added, as bar id 1, unless realizado and objetivo are both zero
            // everywhere. This branch alone sets the bar labels and builds the chart, so
            // ListaIdBarras ends as [1], [0, 1] or empty.
            if (!(realizado.Count == vendasBalcao.Realizados.Count && objetivo.Count == vendasBalcao.Objetivos.Count))
            {
                foreach (VendaMensalModel item in vendasBalcao.Realizados)
                {
                    datasetRealizado.Add((decimal)item.ValorMensal);
                    dadosGraficoModel.labels.Add(item.Periodo.MesAno);
                    consultaVendasBalcao.ListaDataVendasRealizadas.Add(item.Periodo.Data.Date);
                }
                dadosGraficoModel.Dataset.Add(datasetRealizado);
                dadosGraficoModel.LabelsChave.Add("Realizado (R$)");
                consultaVendasBalcao.ListaIdBarras.Add(1);

                var datasets = new FuncoesDashboard().MontaDadosGrafico(dadosGraficoModel);
                consultaVendasBalcao.VendasObjetivoVsRealizadas.Grafico = datasets;
                consultaVendasBalcao.VendasObjetivoVsRealizadas.TipoGrafico = "bar";
            }

            return consultaVendasBalcao;
        }

        /// <summary>
        /// Per month, appends one objetivo and one performance entry, both in the month's Periodo.
        /// Realizados is reassigned on each matching month with the revenue series for the whole
        /// operacao range, so it holds every month of that range rather than only the current one.
        /// </summary>
        private VendasBalcaoObjetivoVsRealizado ObjetivoVendasRealizadosGeral(OperaSobreIntervaloMesModel operacao, FiltroConsultaGraficosModel filtro, char? forca)
        {
            var vendasBalcao = new VendasBalcaoObjetivoVsRealizado();

            OperaSobreInvervaloMeses(operacao, resultado =>
            {
                var realizado = new VendaMensalModel { Periodo = resultado.Periodo };
                var performance = new VendaMensalModel { Periodo = resultado.Periodo };
                var objetivo = new VendaMensalModel { Periodo = resultado.Periodo };
                if (forca == null)
                {
                    // Recomputes the full-range revenue with forca null, meaning every row counts;
                    // the last assignment is the one returned.
                    vendasBalcao.Realizados = ObterFaturamentoVsLucroBrutoEmVendasBalcao(operacao, forca).Faturamento;
                    var objetivosMensal = ConsultaObjetivosPorMes(filtro, resultado.Periodo);
                    // Sums FaturamentoObjetivoTotal over every objective returned for the month,
                    // regardless of Forca.
                    var objetivosTotalSum = objetivosMensal.Sum(l => l.FaturamentoObjetivoTotal);


                    if (objetivosMensal != null)
                    {
                        // Only Item1 of the returned tuple is used, as the realized value that
                        // performance compares against the objective.
                        var realizadoOficinaBalcao = CalculaMediaOficinaBalcao(resultado.Relatorio);
                        double valorTotalMediaOficinaBalcao = realizadoOficinaBalcao.Item1;

                        objetivo.ValorMensal = Math.Round(objetivosTotalSum / 1000);

                        // Performance is realizado as a rounded percentage of the objective.
                        // Example: 45,000 against 60,000 gives round(4,500,000 / 60,000) = 75;
                        // with no positive objective it is 0.
                        if (objetivosTotalSum > 0)
                            performance.ValorMensal = Math.Round(valorTotalMediaOficinaBalcao * 100 / objetivosTotalSum);
                        else
                            performance.ValorMensal = 0;
                    }

                    vendasBalcao.Objetivos.Add(objetivo);
                    vendasBalcao.Performances.Add(performance);
                }
                else
                {
                    // The channel branch runs only in months where at least one row has the
                    // requested Forca.
                    if (resultado.Relatorio.Any(x => (int?)x.Forca == (int?)forca && forca != null))
                    {
                        // Recomputed with the same forca, so Realizados holds only that channel's
                        // revenue over the whole range.
                        vendasBalcao.Realizados = ObterFaturamentoVsLucroBrutoEmVendasBalcao(operacao, forca).Faturamento;

                        // The objectives are narrowed to the requested channel before summing, so
                        // performance compares like with like.
                        var objetivosTotalSum = ConsultaObjetivosPorMes(filtro, resultado.Periodo).Where(x => (int?)x.Forca == (int?)forca).Sum(l => l.FaturamentoObjetivoTotal);

                        // Item1 is computed from that channel's rows only, matching the filtered
                        // objective sum.
                        var realizadoPorForca = CalculaMediaOficinaBalcao(resultado.Relatorio.Where(x => (int?)x.Forca == (int?)forca)).Item1;

                        objetivo.ValorMensal = Math.Round(objetivosTotalSum / 1000);

                        if (objetivosTotalSum > 0)
                            performance.ValorMensal = Math.Round(realizadoPorForca * 100 / objetivosTotalSum);
                        else
                            performance.ValorMensal = 0;

                        vendasBalcao.Objetivos.Add(objetivo);
                        vendasBalcao.Performances.Add(performance);
                    }
                    else
                    {
                        // A month with no rows for the channel still gets zero entries, so
                        // Objetivos and Performances keep one entry per month and stay aligned
                        // with the labels.
                        performance.ValorMensal = 0;
                        objetivo.ValorMensal = 0;

                        vendasBalcao.Objetivos.Add(performance);
                        vendasBalcao.Performances.Add(objetivo);
                    }
                }
            });

            return vendasBalcao;
        }
    }
}
