/*
 * Builds chart data for a sales and parts dashboard: a drill-down of lost sales by salesperson,
 * then by month for one salesperson, and monthly line charts of parts purchases by supplier source
 * and of parts stock with aging buckets. The lost-sales methods fetch rows through
 * BuscaVendasPerdidas, keep those matching the requested reason and department, and sum them per
 * key. Totals are converted to rounded thousands and each share is computed. The line-chart
 * methods run a report query and pass it to a month-interval helper whose callback adds one entry
 * per series. The public methods then pick which series to show and hand them to
 * FuncoesDashboard.MontaDadosGrafico.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class GraficosRelatoriosModulo : BaseModulo
    {
        /// <summary>
        /// Groups the lost-sale value by salesperson for one reason and one department, giving the
        /// second level of the drill-down. descMotivo and descDepartamento are upper-cased once, so
        /// the record fields they are compared with must already be stored in upper case to match.
        /// </summary>
        private List<DetalhesVendasPerdidasMergulhoDois> ObterDetalhesVendasPerdidasGraficoDois(FiltroConsultaGraficosModel filtro, string descMotivo, string descDepartamento)
        {
            var retorno = new List<DetalhesVendasPerdidasMergulhoDois>();
            var filtroConsultaVendasPerdidas = new FiltroRelatorioGraficosModel(filtro);
            // Starts at 0 and is reassigned on every row from the reason text. Any reason not
            // listed in the switch leaves it unchanged from the previous row.
            int? motivoPerda = 0;
            var valorGrafico = (double)0;
            double total = 0;
            var nomeVendedor = "";

            // Upper-casing lets callers pass the reason in any case and still hit the switch
            // labels, which are upper case with accents.
            var motivoTratado = descMotivo.ToUpper();
            var depTratado = descDepartamento.ToUpper();
            // The emptiness check on the reason runs inside this loop. When this query returns no
            // rows, the method returns an empty list without raising the warning.
            var resultado = BuscaVendasPerdidas(filtroConsultaVendasPerdidas);
            foreach (var vendaPerdida in resultado)
            {
                nomeVendedor = vendaPerdida.NomeVendedor;
                var marcaConcessionaria = GerMarcaModulo.ObterMarca(vendaPerdida.Empresa, vendaPerdida.Revenda);
                // Maps the reason text to the numeric Identificacao used by VW dealers. "OUTROS"
                // maps to null, and a null int? equals a null Identificacao in C#, so it selects
                // rows with no reason code. An empty reason raises a BeltaroException with the
                // warning status instead.
                if (!string.IsNullOrEmpty(motivoTratado))
                    switch (motivoTratado)
                    {
                        case "OUTROS":
                            motivoPerda = null;
                            break;
                        case "SIMPLES COTAÇÃO":
                            motivoPerda = 1;
                            break;
                        case "PREÇO":
                            motivoPerda = 2;
                            break;
                        case "PRAZO DE ENTREGA":
                            motivoPerda = 3;
                            break;
                        case "PARCELAMENTO":
                            motivoPerda = 4;
                            break;
                        case "PRAZO DE PAGAMENTO":
                            motivoPerda = 5;
                            break;
                        case "FORMA DE PAGAMENTO":
                            motivoPerda = 6;
                            break;
                        case "INDISPONIBILIDADE DE ESTOQUE":
                            motivoPerda = 7;
                            break;
                        case "LIMITE DE CRÉDITO":
                            motivoPerda = 8;
                            break;
                    }
                else
                    throw new BeltaroException("Preencha o campo descrição.", "", null, CodigoStatusWarning);

                // Rows from VW dealers are matched on the numeric reason code, and rows from other
                // brands on the reason text. ObterMarca decides which rule applies per row from
                // the Empresa and Revenda pair.
                if (marcaConcessionaria == "VW"
                    && vendaPerdida.Identificacao == motivoPerda
                    && vendaPerdida.NomeDepartamento == depTratado)
                {
                    valorGrafico = vendaPerdida.ValorPerda;

                    // Acts as a group-by on NomeVendedor. The first row for a salesperson creates
                    // its entry, and later rows add to its Total, so each name appears once in the
                    // result.
                    if (retorno.Any(x => x.NomeVendedor == nomeVendedor))
                        retorno.Find(x => x.NomeVendedor == nomeVendedor).Total += valorGrafico;
                    else
                    {
                        var relatorio = new DetalhesVendasPerdidasMergulhoDois
                        {
                            NomeVendedor = nomeVendedor,
                            Total = valorGrafico
                        };
                        retorno.Add(relatorio);
                    }
                }
                else if (marcaConcessionaria != "VW"
                         && vendaPerdida.DescMotivo == motivoTratado
                         && vendaPerdida.NomeDepartamento == depTratado)
                {
                    valorGrafico = vendaPerdida.ValorPerda;

                    if (retorno.Any(x => x.NomeVendedor == nomeVendedor))
                        retorno.Find(x => x.NomeVendedor == nomeVendedor).Total += valorGrafico;
                    else
                    {
                        var relatorio = new DetalhesVendasPerdidasMergulhoDois
                        {
                            NomeVendedor = nomeVendedor,
                            Total = valorGrafico
                        };
                        retorno.Add(relatorio);
                    }
                }
            }

            // Rounds each salesperson's total to thousands before summing, so the shares are
            // computed from the rounded values. For example, 12,400 and 7,600 become 12 and 8,
            // with a total of 20. Math.Round uses banker's rounding, so 2,500 becomes 2, not 3.
            foreach (var item in retorno)
            {
                item.Total = Math.Round(item.Total / 1000);
                total += item.Total;
            }

            // Needs the first loop to have finished so that total holds the full sum. Continuing
            // the example, the shares become 0.6 and 0.4.
            foreach (var item in retorno)
                item.PercentualVendasPerdidas = item.Total / total;

            return retorno;
        }

        /// <summary>
        /// Builds the pie chart for one salesperson, with one slice per AnoMes period, from the
        /// third drill-down level. When no rows match, it returns the wrapper with an empty
        /// EstruturaGrafico whose Grafico is never set.
        /// </summary>
        public GraficoVendasPerdidasDetalhes ObterDetalhesVendasPerdidasGraficoVendedores(FiltroConsultaGraficosModel filtro, string descMotivo, string descDepartamento, string nomeVendedor)
        {
            var relatorio = ObterDetalhesVendasPerdidasGraficoTres(filtro, descMotivo, descDepartamento, nomeVendedor);

            var graficoCancelamentoVenda = new GraficoVendasPerdidasDetalhes
            {
                VendasPerdidas = new EstruturaGrafico(),
                ListaIdPizza = new List<string>()
            };

            var dataset = new List<decimal>();

            var dadosGraficoModel = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "pie",
                LabelsChave = new List<string>()
            };

            double total = 0;

            // The labels, the slice ids in ListaIdPizza and the dataset values are appended in the
            // same loop, so position i in each list refers to the same period.
            if (relatorio.Count != 0)
            {
                foreach (var item in relatorio)
                {
                    dataset.Add((decimal)item.Total);
                    // The period label is the raw AnoMes number turned into text, not a formatted
                    // month name.
                    dadosGraficoModel.labels.Add(item.Periodo.ToString());
                    graficoCancelamentoVenda.ListaIdPizza.Add(item.Periodo.ToString());
                    total += item.Total;
                }
                // A pie has a single series, so one key named after the salesperson and one
                // dataset are added.
                dadosGraficoModel.LabelsChave.Add(nomeVendedor);
                dadosGraficoModel.Dataset.Add(dataset);

                // MontaDadosGrafico is called only in the non-empty branch, so it never receives
                // an empty dataset from here.
                var dadosGrafico = new FuncoesDashboard().MontaDadosGrafico(dadosGraficoModel);
                graficoCancelamentoVenda.VendasPerdidas.Grafico = dadosGrafico;
                graficoCancelamentoVenda.VendasPerdidas.TipoGrafico = "pie";
            }

            return graficoCancelamentoVenda;
        }

        /// <summary>
        /// Same filter as the salesperson level, restricted further to one salesperson and grouped
        /// by AnoMes instead of by name. The salesperson name is compared exactly, without
        /// upper-casing.
        /// </summary>
        private List<DetalhesVendasPerdidasMergulhoTres> ObterDetalhesVendasPerdidasGraficoTres(FiltroConsultaGraficosModel filtro, string descMotivo, string descDepartamento, string nomeVendedor)
        {
            var retorno = new List<DetalhesVendasPerdidasMergulhoTres>();
            var filtroConsultaVendasPerdidas = new FiltroRelatorioGraficosModel(filtro);
            int? motivoPerda = 0;
            var valorGrafico = (double)0;
            double total = 0;
            long periodo;

            var motivoTratado = descMotivo.ToUpper();
            var depTratado = descDepartamento.ToUpper();
            var resultado = BuscaVendasPerdidas(filtroConsultaVendasPerdidas);
            foreach (var vendaPerdida in resultado)
            {
                // Captured per row and used as the grouping key. Rows in the same AnoMes are
                // summed into one entry.
                periodo = vendaPerdida.AnoMes;
                var marcaConcessionaria = GerMarcaModulo.ObterMarca(vendaPerdida.Empresa, vendaPerdida.Revenda);
                if (!string.IsNullOrEmpty(motivoTratado))
                    switch (motivoTratado)
                    {
                        case "OUTROS":
                            motivoPerda = null;
                            break;
                        case "SIMPLES COTAÇÃO":
                            motivoPerda = 1;
                            break;
                        case "PREÇO":
                            motivoPerda = 2;
                            break;
                        case "PRAZO DE ENTREGA":
                            motivoPerda = 3;
                            break;
                        case "PARCELAMENTO":
                            motivoPerda = 4;
                            break;
                        case "PRAZO DE PAGAMENTO":
                            motivoPerda = 5;
                            break;
                        case "FORMA DE PAGAMENTO":
                            motivoPerda = 6;
                            break;
                        case "INDISPONIBILIDADE DE ESTOQUE":
                            motivoPerda = 7;
                            break;
                        case "LIMITE DE CRÉDITO":
                            motivoPerda = 8;
                            break;
                    }
                else
                    throw new BeltaroException("Preencha o campo descrição.", "", null, CodigoStatusWarning);

                // Applies the same brand rule as the salesperson level: VW rows match on the
                // numeric code and other brands on the reason text. Both branches also require an
                // exact match on NomeVendedor.
                if (marcaConcessionaria == "VW"
                    && vendaPerdida.Identificacao == motivoPerda
                    && vendaPerdida.NomeDepartamento == depTratado
                    && vendaPerdida.NomeVendedor == nomeVendedor)
                {
                    valorGrafico = vendaPerdida.ValorPerda;

                    // Group-by on the period, so each AnoMes yields one entry in the order it
                    // first appears in the query result.
                    if (retorno.Any(x => x.Periodo == periodo))
                        retorno.Find(x => x.Periodo == periodo).Total += valorGrafico;
                    else
                    {
                        var relatorio = new DetalhesVendasPerdidasMergulhoTres
                        {
                            Periodo = periodo,
                            Total = valorGrafico
                        };
                        retorno.Add(relatorio);
                    }
                }
                else if (marcaConcessionaria != "VW"
                         && vendaPerdida.DescMotivo == motivoTratado
                         && vendaPerdida.NomeDepartamento == depTratado
                         && vendaPerdida.NomeVendedor == nomeVendedor)
                {
                    valorGrafico = vendaPerdida.ValorPerda;

                    if (retorno.Any(x => x.Periodo == periodo))
                        retorno.Find(x => x.Periodo == periodo).Total += valorGrafico;
                    else
                    {
                        var relatorio = new DetalhesVendasPerdidasMergulhoTres
                        {
                            Periodo = periodo,
                            Total = valorGrafico
                        };
                        retorno.Add(relatorio);
                    }
                }
            }

            // Converts totals to rounded thousands, then computes each period's share of the
            // rounded sum, as the salesperson level does.
            foreach (var item in retorno)
            {
                item.Total = Math.Round(item.Total / 1000);
                total += item.Total;
            }

            foreach (var item in retorno)
                item.PercentualVendasPerdidas = item.Total / total;

            return retorno;
        }

        /// <summary>
        /// Builds the monthly line chart of parts purchases split into Fábrica, Rede Teltara and
        /// Terceiros. A series is left out when every month in it is zero, but a later series is
        /// forced in whenever an earlier one is shown. The ids "F", "V" and "T" are appended in
        /// step with their datasets.
        /// </summary>
        public GraficoFornecedoresPecas ObterFornecedoresPecas(FiltroConsultaGraficosModel filtro)
        {
            var filtroConsulta = new FiltroRelatorioGraficosModel(filtro);
            var graficoFornecedoresPecas = new GraficoFornecedoresPecas
            {
                FornecedoresPecas = new EstruturaGrafico(),
                ListaDataFornecedoresPecas = new List<DateTime>(),
                ListIdLinhas = new List<string>()
            };

            var datasetFabrica = new List<decimal>();
            var datasetRedeTeltara = new List<decimal>();
            var datasetTerceiros = new List<decimal>();

            var dadosGraficoModel = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            // ConsultaRelatorioGraficoCompraPecas is called with true, and the filter's start and
            // end dates bound the months the interval helper walks.
            var fornecedoresPecasOperacao = new OperaSobreIntervaloMesFornecedoresPecasModel
            {
                Relatorio = ConsultaRelatorioGraficoCompraPecas(filtroConsulta, true),
                DataInicial = filtroConsulta.DataInicial,
                DataFinal = filtroConsulta.DataFinal
            };

            // Calls the private overload, which returns three month lists of equal length in the
            // same order.
            var relatorio = ObterFornecedoresPecas(fornecedoresPecasOperacao);

            // A series counts as empty when the number of zero months equals the number of months.
            // For example, 12 months with 12 zeros hides Fábrica, while 12 months with 11 zeros
            // shows it.
            var mesesSemValoresFabrica = relatorio.Fabrica.Where(x => x.ValorMensal.IsEqual(0)).ToList();
            if (mesesSemValoresFabrica.Count != relatorio.Fabrica.Count)
            {
                foreach (var item in relatorio.Fabrica)
                {
                    datasetFabrica.Add((decimal)item.ValorMensal);
                }

                dadosGraficoModel.Dataset.Add(datasetFabrica);
                dadosGraficoModel.LabelsChave.Add("Fábrica (R$)");
                graficoFornecedoresPecas.ListIdLinhas.Add("F");
            }
            var mesesSemValoresRedeTeltara = relatorio.RedeMelvelin.Where(x => x.ValorMensal.IsEqual(0)).ToList();
            // Rede Teltara is forced in when Fábrica is shown, keeping the line count and the
            // "F", "V", "T" ids in the same order as the datasets.
            if (mesesSemValoresRedeTeltara.Count != relatorio.RedeMelvelin.Count || mesesSemValoresFabrica.Count != relatorio.Fabrica.Count)
            {
                foreach (var item in relatorio.RedeMelvelin)
                {
                    datasetRedeTeltara.Add((decimal)item.ValorMensal);
                }

                dadosGraficoModel.Dataset.Add(datasetRedeTeltara);
                dadosGraficoModel.LabelsChave.Add("Rede Teltara (R$)");
                graficoFornecedoresPecas.ListIdLinhas.Add("V");
            }
            var mesesSemValoresTerceiros = relatorio.Terceiros.Where(x => x.ValorMensal.IsEqual(0)).ToList();
            // Terceiros is the last series, so it is forced in whenever either earlier one is
            // shown. If all three are zero every month, no labels, dates or Grafico are set, and
            // the wrapper comes back without a chart.
            if (mesesSemValoresTerceiros.Count != relatorio.Terceiros.Count || mesesSemValoresRedeTeltara.Count != relatorio.RedeMelvelin.Count
                || mesesSemValoresFabrica.Count != relatorio.Fabrica.Count)
            {
                // The x-axis labels and dates are taken from the Terceiros months only. This
                // relies on the three lists being aligned month by month, which the private
                // overload ensures by adding to each list once per callback.
                foreach (var item in relatorio.Terceiros)
                {
                    datasetTerceiros.Add((decimal)item.ValorMensal);
                    dadosGraficoModel.labels.Add(item.Periodo.MesAno);
                    graficoFornecedoresPecas.ListaDataFornecedoresPecas.Add(item.Periodo.Data.Date);
                }
                dadosGraficoModel.Dataset.Add(datasetTerceiros);
                dadosGraficoModel.LabelsChave.Add("Terceiros (R$)");
                graficoFornecedoresPecas.ListIdLinhas.Add("T");

                // Runs only after every chosen dataset has been added, so the chart receives all
                // lines at once in F, V, T order.
                var dadosGrafico = new FuncoesDashboard().MontaDadosGrafico(dadosGraficoModel);
                graficoFornecedoresPecas.FornecedoresPecas.Grafico = dadosGrafico;
                graficoFornecedoresPecas.FornecedoresPecas.TipoGrafico = "line";
            }

            return graficoFornecedoresPecas;
        }

        /// <summary>
        /// Turns the raw purchase rows into three monthly series. Each callback run sums ValorTotal
        /// by TipoFonte into one source, converts each sum to rounded thousands, and appends one
        /// entry to each of the three lists.
        /// </summary>
        private FornecedoresPecas ObterFornecedoresPecas(OperaSobreIntervaloMesFornecedoresPecasModel operacao)
        {
            var relatorios = new FornecedoresPecas();
            var resultadoFabrica = new VendaMensalModel();
            var resultadoRedeTeltara = new VendaMensalModel();
            var resultadoTerceiros = new VendaMensalModel();

            // The callback receives a resultado carrying a Periodo and the Relatorio rows for it.
            // The three result variables declared above are simply overwritten on each run.
            OperaSobreInvervaloMesesFornecedoresPecas(operacao, resultado =>
            {
                double fabrica = 0;
                double redeVW = 0;
                double terceiros = 0;

                foreach (var item in resultado.Relatorio)
                {
                    // TipoFonte 0 goes to Fábrica, 1 to the network series and 3 to Terceiros.
                    // Rows with any other TipoFonte are left out of every series.
                    switch (item.TipoFonte)
                    {
                        case 0:
                            fabrica += item.ValorTotal;
                            break;
                        case 1:
                            redeVW += item.ValorTotal;
                            break;
                        case 3:
                            terceiros += item.ValorTotal;
                            break;
                    }
                }

                // Only a positive sum is converted. Zero or a negative net sum is stored as 0, so
                // such a month counts as empty for the visibility checks in the public method.
                if (fabrica > 0)
                {
                    resultadoFabrica = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round(fabrica / 1000)
                    };
                }
                else
                {
                    resultadoFabrica = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = 0
                    };
                }
                // An entry is added even for zero months, so the three lists always gain exactly
                // one entry per callback and stay aligned.
                relatorios.Fabrica.Add(resultadoFabrica);

                if (redeVW > 0)
                {
                    resultadoRedeTeltara = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round(redeVW / 1000)
                    };
                }
                else
                {
                    resultadoRedeTeltara = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = 0
                    };
                }
                relatorios.RedeMelvelin.Add(resultadoRedeTeltara);

                if (terceiros > 0)
                {
                    resultadoTerceiros = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round(terceiros / 1000)
                    };
                }
                else
                {
                    resultadoTerceiros = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = 0
                    };
                }
                relatorios.Terceiros.Add(resultadoTerceiros);

            });

            return relatorios;
        }
        /// <summary>
        /// Builds the monthly line chart of parts stock: total stock cost plus the cost of items
        /// idle for 180 and 360 days. It uses the same visibility cascade as the purchase chart,
        /// with ids "E", "O1" and "O3".
        /// </summary>
        public GraficoEstoquePecas ObterEstoquePecas(FiltroConsultaGraficosModel filtro)
        {
            var filtroConsulta = new FiltroRelatorioGraficosModel(filtro);
            var graficoEstoquePecas = new GraficoEstoquePecas
            {
                EstoquePecas = new EstruturaGrafico(),
                ListaDataEstoquePecas = new List<DateTime>(),
                ListaIdLinhas = new List<string>()
            };

            var datasetEstoqueTotal = new List<decimal>();
            var datasetObsoleto180Dias = new List<decimal>();
            var datasetObsoleto360Dias = new List<decimal>();

            var dadosGraficoModel = new DadosGraficoModel
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            // MesesParaCalculo is passed straight into the stock query, and the filter dates bound
            // the months walked by the interval helper.
            var estoquePecasOperacao = new OperaSobreIntervaloMesEstoquePecas
            {
                Relatorio = ConsultaRelatorioGraficoEstoquePecas(filtroConsulta, true, filtro.MesesParaCalculo),
                DataInicial = filtroConsulta.DataInicial,
                DataFinal = filtroConsulta.DataFinal
            };

            var relatorio = ObterEstoquePecas(estoquePecasOperacao);

            // A series is hidden when every month is zero. For example, 6 months with 6 zeros
            // hides Estoque Total.
            var mesesSemValoresEstoqueTotal = relatorio.EstoqueTotal.Where(x => x.ValorMensal.IsEqual(0)).ToList();
            if (mesesSemValoresEstoqueTotal.Count != relatorio.EstoqueTotal.Count)
            {
                foreach (var item in relatorio.EstoqueTotal)
                {
                    datasetEstoqueTotal.Add((decimal)item.ValorMensal);
                }

                dadosGraficoModel.Dataset.Add(datasetEstoqueTotal);
                dadosGraficoModel.LabelsChave.Add("Estoque Total (R$)");
                graficoEstoquePecas.ListaIdLinhas.Add("E");
            }
            var mesesSemValoresObsoleto180Dias = relatorio.Obsoleto180Dias.Where(x => x.ValorMensal.IsEqual(0)).ToList();
            // The 180-day line is forced in when the total line is shown, which keeps the datasets
            // and ListaIdLinhas in the same order.
            if (mesesSemValoresObsoleto180Dias.Count != relatorio.Obsoleto180Dias.Count || mesesSemValoresEstoqueTotal.Count != relatorio.EstoqueTotal.Count)
            {
                foreach (var item in relatorio.Obsoleto180Dias)
                {
                    datasetObsoleto180Dias.Add((decimal)item.ValorMensal);
                }

                dadosGraficoModel.Dataset.Add(datasetObsoleto180Dias);
                dadosGraficoModel.LabelsChave.Add("Obsoleto 180 Dias (R$)");
                graficoEstoquePecas.ListaIdLinhas.Add("O1");
            }
            var mesesSemValoresObsoleto360Dias = relatorio.Obsoleto360Dias.Where(x => x.ValorMensal.IsEqual(0)).ToList();
            // This last block is the only place that fills the x-axis labels and dates and calls
            // MontaDadosGrafico. If all three series are zero throughout, the chart is never set.
            if (mesesSemValoresObsoleto360Dias.Count != relatorio.Obsoleto360Dias.Count || mesesSemValoresObsoleto180Dias.Count != relatorio.Obsoleto180Dias.Count
                || mesesSemValoresEstoqueTotal.Count != relatorio.EstoqueTotal.Count)
            {
                // The labels come from the 360-day series, which is valid because all three lists
                // hold one entry per callback in the same month order.
                foreach (var item in relatorio.Obsoleto360Dias)
                {
                    datasetObsoleto360Dias.Add((decimal)item.ValorMensal);
                    dadosGraficoModel.labels.Add(item.Periodo.MesAno);
                    graficoEstoquePecas.ListaDataEstoquePecas.Add(item.Periodo.Data.Date);
                }
                dadosGraficoModel.Dataset.Add(datasetObsoleto360Dias);
                dadosGraficoModel.LabelsChave.Add("Obsoleto 360 Dias (R$)");
                graficoEstoquePecas.ListaIdLinhas.Add("O3");

                // Called once with every selected line, in E, O1, O3 order.
                var dadosGrafico = new FuncoesDashboard().MontaDadosGrafico(dadosGraficoModel);
                graficoEstoquePecas.EstoquePecas.Grafico = dadosGrafico;
                graficoEstoquePecas.EstoquePecas.TipoGrafico = "line";
            }

            return graficoEstoquePecas;
        }
        /// <summary>
        /// Computes the stock series for each month the helper yields. All rows add to the total,
        /// and rows are also sorted into aging buckets by DtaSaida, measured back from one month
        /// before the period's date.
        /// </summary>
        private EstoquePecas ObterEstoquePecas(OperaSobreIntervaloMesEstoquePecas operacao)
        {
            var relatorios = new EstoquePecas();
            var resultadoEstoqueTotal = new VendaMensalModel();
            var resultadoObsoleto180Dias = new VendaMensalModel();
            var resultadoObsoleto360Dias = new VendaMensalModel();

            // The callback runs with a resultado holding the Periodo and its stock rows. The
            // values are added to the three lists in the same order on every run.
            OperaSobreIntervaloMesesEstoquePecasGrafico(operacao, resultado =>
            {
                double estoqueTotal = 0;
                double obsoleto180Dias = 0;
                double obsoleto360Dias = 0;

                foreach (var item in resultado.Relatorio)
                {
                    // Every row counts toward the total whatever its exit date.
                    estoqueTotal += item.CustoEstoque;

                    // Let ref be Periodo.Data minus one month. This bucket takes rows whose exit
                    // date lies between ref minus 360 days and ref minus 180 days, both ends
                    // inclusive. For example, a row last moved 200 days before ref falls here.
                    if ((item.DtaSaida.Date <= resultado.Periodo.Data.AddMonths(-1).AddDays(-180)) &&
                        (item.DtaSaida.Date >= resultado.Periodo.Data.AddMonths(-1).AddDays(-360)))
                    {
                        obsoleto180Dias += item.CustoEstoque;
                    }

                    // Takes rows whose exit date is on or before ref minus 360 days. For example,
                    // a row last moved 400 days before ref falls here, and a row at 200 days does
                    // not.
                    if (item.DtaSaida.Date <= resultado.Periodo.Data.AddMonths(-1).AddDays(-360))
                    {
                        obsoleto360Dias += item.CustoEstoque;
                    }
                }

                // Positive sums become rounded thousands, so a stock cost of 84,600 is stored as
                // 85. Zero or negative sums are stored as 0.
                if (estoqueTotal > 0)
                {
                    resultadoEstoqueTotal = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round(estoqueTotal / 1000)
                    };
                }
                else
                {
                    resultadoEstoqueTotal = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = 0
                    };
                }
                // One entry is added per series per callback even when the value is zero, which
                // keeps the three lists aligned for the label loop in the public method.
                relatorios.EstoqueTotal.Add(resultadoEstoqueTotal);

                if (obsoleto180Dias > 0)
                {
                    resultadoObsoleto180Dias = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round(obsoleto180Dias / 1000)
                    };
                }
                else
                {
                    resultadoObsoleto180Dias = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = 0
                    };
                }
                relatorios.Obsoleto180Dias.Add(resultadoObsoleto180Dias);

                if (obsoleto360Dias > 0)
                {
                    resultadoObsoleto360Dias = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round(obsoleto360Dias / 1000)
                    };
                }
                else
                {
                    resultadoObsoleto360Dias = new VendaMensalModel
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = 0
                    };
                }
                relatorios.Obsoleto360Dias.Add(resultadoObsoleto360Dias);

            });

            return relatorios;
        }
    }
}
