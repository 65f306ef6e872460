/*
 * Turns monthly report rows into chart payloads for three dashboard views: gross profit against
 * objectives with a performance line, average ticket across all sales, and average ticket per
 * sales force, plus a detail listing for one force. Each public method builds a date-range model
 * from the filter, queries the report rows once, and passes them to a private overload of the same
 * name. That overload walks the month buckets through OperaSobreInvervaloMeses and returns one
 * entry per month. The public method then drops series that are zero in every month and formats
 * the rest with FuncoesDashboard.MontaDadosGrafico.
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
        /// Returns two charts for the selected sales force: a line of monthly performance
        /// percentages, and bars comparing objective with realized gross profit in thousands. A
        /// null forca means the whole dealer network. A chart left unset means every month of its
        /// series was zero.
        /// </summary>
        public GraficoConsultaVendasObjetivosVsRealizadasSemDetalhes ObterLucroBrutoGeral(FiltroConsultaGraficosModel filtro, char? forca)
        {
            // The report filter fixes DataInicial and DataFinal, so the rows and the month range
            // below cover the same period.
            var filtroRelat = new FiltroRelatorioGraficosModel(filtro);
            var relatorio = new OperaSobreIntervaloMesModel()
            {
                Relatorio = ConsultaRelatoriosGraficos(filtroRelat, 'P'),
                DataInicial = filtroRelat.DataInicial,
                DataFinal = filtroRelat.DataFinal
            };

            // Resolves to the private overload, because its first argument is the month-range
            // model rather than the filter.
            var LucroBruto = ObterLucroBrutoGeral(relatorio, filtro, forca);

            GraficoConsultaVendasObjetivosVsRealizadasSemDetalhes graficos = new GraficoConsultaVendasObjetivosVsRealizadasSemDetalhes();
            graficos.VendasObjetivoVsRealizadas = new EstruturaGrafico();
            graficos.Performances = new EstruturaGrafico();
            List<decimal> dados = new List<decimal>();
            List<decimal> dadosPerformance = new List<decimal>();
            List<decimal> dadosRealizados = new List<decimal>();
            DadosGraficoModel vendasObjetivoVsRealizadas = new DadosGraficoModel()
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };
            // The legend key for the performance line depends on forca. Any value other than 'B',
            // 'T', 'E' or null keeps the initial value here.
            string chave = "";
            switch (forca)
            {
                case 'B': chave = "Performance Balcão de Atendimento (%)";
                    break;
                case 'T': chave = "Performance Tele-Peças (%)";
                    break;
                case 'E': chave = "Performance Vendedor Externo (%)";
                    break;
                case null: chave = "Performance DN (%)";
                    break;
            }
            // The performance chart is built only if at least one month is non-zero. An empty list
            // also skips it, since zero matching rows equals a count of zero.
            if (LucroBruto.Performances.Where(x => x.ValorMensal.IsEqual(0)).ToList().Count != LucroBruto.Performances.Count)
            {
                LucroBruto.Performances.ForEach(mesGrafico =>
                {
                    dadosPerformance.Add((decimal)mesGrafico.ValorMensal);
                    vendasObjetivoVsRealizadas.labels.Add(mesGrafico.Periodo.MesAno);
                });
                // Dataset and LabelsChave are parallel lists, so each series must be added
                // together with its legend key at the same index.
                vendasObjetivoVsRealizadas.Dataset.Add(dadosPerformance);
                vendasObjetivoVsRealizadas.LabelsChave.Add(chave);

                // MontaDadosGrafico is called only after labels, datasets and keys are filled, so
                // the formatted chart sees the full series.
                DadosGraficoFormatado graficoPerformance = new FuncoesDashboard().MontaDadosGrafico(vendasObjetivoVsRealizadas);

                graficos.Performances.Grafico = graficoPerformance;
                graficos.Performances.TipoGrafico = "line";
            }
            // The objective and realized series share this bar chart, so their month lists must be
            // the same length.
            DadosGraficoModel vendasObjetivoVsRealizadasPe = new DadosGraficoModel()
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "bar",
                LabelsChave = new List<string>()
            };

            // Kept in a variable so the realized block below can reuse the same all-zero test.
            List<VendaMensalModel> testado = LucroBruto.Objetivos.Where(x => x.ValorMensal.IsEqual(0)).ToList();
            // The objective series is added only when some month has a non-zero objective.
            if (testado.Count != LucroBruto.Objetivos.Count)
            {
                LucroBruto.Objetivos.ForEach(mesGrafico =>
                {
                    dados.Add((decimal)mesGrafico.ValorMensal);
                });
                vendasObjetivoVsRealizadasPe.Dataset.Add(dados);
                vendasObjetivoVsRealizadasPe.LabelsChave.Add("Objetivo (R$)");
            }
            // Realized bars are drawn if either series has data. A month with an objective but no
            // sales still gets a realized bar at zero. This block also runs whenever the objective
            // block ran, so the chart is never left with an objective series and no labels.
            if (LucroBruto.Realizados.Where(x => x.ValorMensal.IsEqual(0)).ToList().Count != LucroBruto.Realizados.Count || testado.Count != LucroBruto.Objetivos.Count)
            {
                LucroBruto.Realizados.ForEach(mesGrafico =>
                {
                    dadosRealizados.Add((decimal)mesGrafico.ValorMensal);
                    // Month labels are collected only in this loop. They serve the objective
                    // series too, which lines up with them because both lists come from the same
                    // month walk.
                    vendasObjetivoVsRealizadasPe.labels.Add(mesGrafico.Periodo.MesAno);
                });

                vendasObjetivoVsRealizadasPe.Dataset.Add(dadosRealizados);
                vendasObjetivoVsRealizadasPe.LabelsChave.Add("Realizado (R$)");

                // Formatting happens once, after the objective and realized series are both in
                // place.
                DadosGraficoFormatado graficoPe = new FuncoesDashboard().MontaDadosGrafico(vendasObjetivoVsRealizadasPe);
                graficos.VendasObjetivoVsRealizadas.Grafico = graficoPe;
                graficos.VendasObjetivoVsRealizadas.TipoGrafico = "bar";
            }

            return graficos;
        }

        /// <summary>
        /// For each month the callback appends exactly one realized, objective and performance
        /// entry. The three lists therefore stay index-aligned with the months, even when the
        /// selected force has no rows.
        /// </summary>
        private VendasBalcaoObjetivoVsRealizado ObterLucroBrutoGeral(OperaSobreIntervaloMesModel operacao, FiltroConsultaGraficosModel filtro, char? forca)
        {
            VendasBalcaoObjetivoVsRealizado vendasBalcao = new VendasBalcaoObjetivoVsRealizado();

            // The callback receives one month at a time, with that month's Periodo and its slice
            // of report rows.
            OperaSobreInvervaloMeses(operacao, resultado =>
            {
                // Three separate objects per month, so the realized, objective and performance
                // lists never share an instance.
                var weirdRealizado = new VendaMensalModel() { Periodo = resultado.Periodo };
                var weirdObjetivo = new VendaMensalModel() { Periodo = resultado.Periodo };
                var weirdPerformance = new VendaMensalModel() { Periodo = resultado.Periodo };
                // With no force selected, every row of the month counts toward the dealer-network
                // total.
                if (forca == null)
                {
                    // The sum is rounded to whole units before the division by 1000. Example:
                    // 1,234,567.89 becomes 1,234,568, then 1,234.568, then 1,235 in thousands.
                    var lucroBrutoDN = Math.Round(resultado.Relatorio.Sum(l => l.LucroBruto));
                    weirdRealizado.ValorMensal = (Math.Round(lucroBrutoDN / 1000));

                    // Objectives are queried per month with the original filter. This branch sums
                    // every objective row, with no force filter.
                    var lucroBrutoObjetivoDN = ConsultaObjetivosPorMes(filtro, resultado.Periodo).Sum(l => l.LucroObjetivoTotal);
                    weirdObjetivo.ValorMensal = Math.Round(lucroBrutoObjetivoDN / 1000);
                    // Performance is the realized share of the objective in percent. Example:
                    // 1,234,568 × 100 / 1,000,000 = 123.4568, rounded to 123. A zero or negative
                    // objective gives 0 instead of dividing.
                    if (lucroBrutoObjetivoDN > 0)
                    {
                        weirdPerformance.ValorMensal = Math.Round((lucroBrutoDN * 100) / lucroBrutoObjetivoDN);
                    }
                    else
                    {
                        weirdPerformance.ValorMensal = 0;
                    }
                    vendasBalcao.Realizados.Add(weirdRealizado);
                    vendasBalcao.Objetivos.Add(weirdObjetivo);
                    vendasBalcao.Performances.Add(weirdPerformance);
                }
                else
                {
                    // Compares character codes. A month where the chosen force has no rows falls
                    // to the else branch and records zeros.
                    if (resultado.Relatorio.Any(x => (int)x.Forca == (int)forca && forca != null))
                    {
                        // In this branch realized profit is not rounded before the performance
                        // ratio. The DN branch rounds it first.
                        var lucroBrutoPorForcaVenda = resultado.Relatorio.Where(x => (int)x.Forca == (int)forca).Sum(l => l.LucroBruto);
                        weirdRealizado.ValorMensal = lucroBrutoPorForcaVenda;

                        // Only objective rows of the same force count toward the per-force
                        // objective.
                        var lucroBrutoObjetivoPorForcaVenda = ConsultaObjetivosPorMes(filtro, resultado.Periodo).Where(x => (int)x.Forca == (int)forca).Sum(l => l.LucroObjetivoTotal);
                        weirdObjetivo.ValorMensal = Math.Round((lucroBrutoObjetivoPorForcaVenda / 1000));
                        if (lucroBrutoObjetivoPorForcaVenda > 0)
                        {
                            weirdPerformance.ValorMensal = Math.Round((lucroBrutoPorForcaVenda * 100) / lucroBrutoObjetivoPorForcaVenda);
                        }
                        else
                        {
                            weirdPerformance.ValorMensal = 0;
                        }
                        // The realized value is stored in thousands, after the unscaled sum has
                        // been used for the percentage above.
                        weirdRealizado.ValorMensal = Math.Round(lucroBrutoPorForcaVenda / 1000);
                        vendasBalcao.Realizados.Add(weirdRealizado);
                        vendasBalcao.Objetivos.Add(weirdObjetivo);
                        vendasBalcao.Performances.Add(weirdPerformance);
                    }
                    else
                    {
                        // Zeros keep this month in all three lists, so the months stay aligned
                        // with those that had data.
                        weirdRealizado.ValorMensal = 0;
                        weirdObjetivo.ValorMensal = 0;
                        weirdPerformance.ValorMensal = 0;
                        vendasBalcao.Realizados.Add(weirdRealizado);
                        vendasBalcao.Objetivos.Add(weirdObjetivo);
                        vendasBalcao.Performances.Add(weirdPerformance);
                        // Ends only this month's callback; the walk continues with the next month.
                        return;
                    }
                }
            });

            return vendasBalcao;
        }

        /// <summary>
        /// Builds a single line of monthly average ticket (total value divided by number of
        /// invoices) over all report rows of the period, with no split by force.
        /// </summary>
        public GraficoTicketMedioVendas ObterTicketMedioVendasBalcao(FiltroConsultaGraficosModel filtro)
        {

            var filtroRelat = new FiltroRelatorioGraficosModel(filtro);
            var relatorio = new OperaSobreIntervaloMesModel()
            {
                Relatorio = ConsultaRelatoriosGraficos(filtroRelat, 'P'),
                DataInicial = filtroRelat.DataInicial,
                DataFinal = filtroRelat.DataFinal
            };

            // The private overload returns one entry per month, and months without invoices hold
            // 0.
            var ticketMedioVendas = ObterTicketMedioVendasBalcao(relatorio);


            var resultado = new GraficoTicketMedioVendas()
            {
                TicketMedio = new EstruturaGrafico(),
                ListaDataTicketMedio = new List<DateTime>(),
                ListaIdBarras = new List<string>()
            };
            List<decimal> dadosTicketMedio = new List<decimal>();
            DadosGraficoModel ticketMedioVendasGrafico = new DadosGraficoModel()
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };

            // Skipped entirely when every month is zero, leaving TicketMedio without a chart,
            // ListaDataTicketMedio empty and no id added.
            if (ticketMedioVendas.TicketMedioBalcao.Where(x => x.ValorMensal.IsEqual(0)).ToList().Count != ticketMedioVendas.TicketMedioBalcao.Count)
            {
                ticketMedioVendas.TicketMedioBalcao.ForEach(tiket =>
                {
                    dadosTicketMedio.Add((decimal)tiket.ValorMensal);
                    ticketMedioVendasGrafico.labels.Add(tiket.Periodo.MesAno);
                    // Stores the date part of each month so the caller can map a chart point back
                    // to its period; the list stays index-aligned with the labels.
                    resultado.ListaDataTicketMedio.Add(tiket.Periodo.Data.Date);
                });
                // One id for the single line drawn here.
                resultado.ListaIdBarras.Add("P");

                ticketMedioVendasGrafico.LabelsChave.Add("Ticket Médio (R$)");
                ticketMedioVendasGrafico.Dataset.Add(dadosTicketMedio);
                DadosGraficoFormatado graficoRetornoBalcao = new FuncoesDashboard().MontaDadosGrafico(ticketMedioVendasGrafico);

                resultado.TicketMedio.Grafico = graficoRetornoBalcao;
                resultado.TicketMedio.TipoGrafico = "line";
            }
            return resultado;
        }

        /// <summary>
        /// Averages over every row of each month, whatever its force. For example, 50,000 over 120
        /// invoices gives 416.67, rounded to 417.
        /// </summary>
        private TicketMedio ObterTicketMedioVendasBalcao(OperaSobreIntervaloMesModel operacao)
        {
            // Reassigned with a new object each month, so each appended entry is distinct.
            VendaMensalModel mediaTickets = new VendaMensalModel();
            var resultadoFinal = new TicketMedio();
            OperaSobreInvervaloMeses(operacao, resultado =>
            {
                var valorTotal = resultado.Relatorio.Sum(m => m.ValorTotal);
                var notas = resultado.Relatorio.Sum(m => m.Notas);
                // Guards the division; a month with no invoices records 0 rather than dividing by
                // zero.
                if (notas > 0)
                {
                    mediaTickets = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round(valorTotal / notas)
                    };
                }
                else
                {
                    mediaTickets = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = 0
                    };
                }
                resultadoFinal.TicketMedioBalcao.Add(mediaTickets);
            });

            return resultadoFinal;
        }

        /// <summary>
        /// Builds one line chart with up to three series (counter, phone parts sales, external
        /// salesperson), each the monthly value divided by the invoice count for that force.
        /// </summary>
        public GraficoTicketMedioPorForcaVendas ObterTicketMedioPorForcaDeVendas(FiltroConsultaGraficosModel filtro)
        {

            var filtroRelat = new FiltroRelatorioGraficosModel(filtro);
            var relatorio = new OperaSobreIntervaloMesModel()
            {
                Relatorio = ConsultaRelatoriosGraficos(filtroRelat, 'P'),
                DataInicial = filtroRelat.DataInicial,
                DataFinal = filtroRelat.DataFinal
            };

            var ticketMedioForcaVendas = ObterTicketMedioPorForcaDeVendas(relatorio);

            var resultado = new GraficoTicketMedioPorForcaVendas()
            {
                TicketMedioForcaVendas = new EstruturaGrafico(),
                ListaDataTicketMedio = new List<DateTime>(),
                ListaIdLinhas = new List<string>()
            };
            List<decimal> dadosTicketMedioBalcao = new List<decimal>();
            List<decimal> dadosTicketMedioTelePecas = new List<decimal>();
            List<decimal> dadosTicketMedioVendedorExterno = new List<decimal>();
            DadosGraficoModel ticketMedioForcaVendasGrafico = new DadosGraficoModel()
            {
                Dataset = new List<List<decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "line",
                LabelsChave = new List<string>()
            };
            // The all-zero tests for counter and phone sales are kept, because the later blocks
            // reuse them in their own conditions.
            List<VendaMensalModel> testado = ticketMedioForcaVendas.MedioBalcaoAtendimento.Where(x => x.ValorMensal.IsEqual(0)).ToList();
            List<VendaMensalModel> testado2 = ticketMedioForcaVendas.MedioTelePecas.Where(x => x.ValorMensal.IsEqual(0)).ToList();

            // Counter is added only if it has data. ListaIdLinhas receives "B", "T" and "E" in the
            // same order as Dataset, so each id names the series at its index.
            if (testado.Count != ticketMedioForcaVendas.MedioBalcaoAtendimento.Count)
            {
                ticketMedioForcaVendas.MedioBalcaoAtendimento.ForEach(tiket =>
                {
                    dadosTicketMedioBalcao.Add((decimal)tiket.ValorMensal);
                });
                ticketMedioForcaVendasGrafico.Dataset.Add(dadosTicketMedioBalcao);
                ticketMedioForcaVendasGrafico.LabelsChave.Add("Ticket Médio Balcão (R$)");
                resultado.ListaIdLinhas.Add("B");
            }
            // Phone sales is added when it has data, or when counter was added. Once a series is
            // present, every later series is drawn too.
            if (testado2.Count != ticketMedioForcaVendas.MedioTelePecas.Count || testado.Count != ticketMedioForcaVendas.MedioBalcaoAtendimento.Count)
            {
                ticketMedioForcaVendas.MedioTelePecas.ForEach(tiket =>
                {
                    dadosTicketMedioTelePecas.Add((decimal)tiket.ValorMensal);
                });
                ticketMedioForcaVendasGrafico.Dataset.Add(dadosTicketMedioTelePecas);
                ticketMedioForcaVendasGrafico.LabelsChave.Add("Ticket Médio Tele-Peças (R$)");
                resultado.ListaIdLinhas.Add("T");
            }
            // The external series is added if any of the three has data. It is the last block and
            // carries labels, dates and formatting, so it must run whenever an earlier series was
            // added.
            if (ticketMedioForcaVendas.MedioVendedorExterno.Where(x => x.ValorMensal.IsEqual(0)).ToList().Count != ticketMedioForcaVendas.MedioVendedorExterno.Count ||
                testado2.Count != ticketMedioForcaVendas.MedioTelePecas.Count || testado.Count != ticketMedioForcaVendas.MedioBalcaoAtendimento.Count)
            {
                ticketMedioForcaVendas.MedioVendedorExterno.ForEach(tiket =>
                {
                    dadosTicketMedioVendedorExterno.Add((decimal)tiket.ValorMensal);
                    // Labels and dates come only from this loop. This works because all three
                    // lists hold one entry per month in the same order.
                    ticketMedioForcaVendasGrafico.labels.Add(tiket.Periodo.MesAno);
                    resultado.ListaDataTicketMedio.Add(tiket.Periodo.Data.Date);
                });
                ticketMedioForcaVendasGrafico.Dataset.Add(dadosTicketMedioVendedorExterno);
                ticketMedioForcaVendasGrafico.LabelsChave.Add("Ticket Médio Vendedor Externo (R$)");
                // When all three series are zero, no ids are added and TicketMedioForcaVendas
                // keeps no chart.
                resultado.ListaIdLinhas.Add("E");

                // Formats all series added so far into the single chart.
                DadosGraficoFormatado graficoRetorno = new FuncoesDashboard().MontaDadosGrafico(ticketMedioForcaVendasGrafico);

                resultado.TicketMedioForcaVendas.Grafico = graficoRetorno;
                resultado.TicketMedioForcaVendas.TipoGrafico = "line";
            }
            return resultado;
        }

        /// <summary>
        /// Produces three index-aligned monthly lists. Each month's rows are split by their force
        /// code, and each force's total value is divided by its own invoice count.
        /// </summary>
        private TicketMedioPorForcaDeVendas ObterTicketMedioPorForcaDeVendas(OperaSobreIntervaloMesModel operacao)
        {
            var forcaVendas = new TicketMedioPorForcaDeVendas();
            // Reassigned with a new object each month, so no list entry is shared between months.
            VendaMensalModel ticketTelePecasMes = new VendaMensalModel();
            VendaMensalModel ticketAtendimentoMes = new VendaMensalModel();
            VendaMensalModel ticketVendedorMes = new VendaMensalModel();
            OperaSobreInvervaloMeses(operacao, resultado =>
            {
                // Accumulators reset for every month, so totals do not leak from one month to the
                // next.
                double ticketTelePecas = 0;
                double ticketAtendimentoBalcao = 0;
                double ticketVendedorExterno = 0;
                long notasTelePecas = 0;
                long notasBalcao = 0;
                long notasExterno = 0;
                // Each row of the month is visited once, and its invoices and value go to the
                // accumulator of its force.
                OperaSobreRelatoriosGraficos(resultado.Relatorio, r =>
                {
                    // Rows with any other force code count toward none of the three averages.
                    switch (r.Forca)
                    {
                        case 'T':
                            notasTelePecas += r.Notas;
                            ticketTelePecas += r.ValorTotal;
                            break;
                        case 'B':
                            notasBalcao += r.Notas;
                            ticketAtendimentoBalcao += r.ValorTotal;
                            break;
                        case 'E':
                            notasExterno += r.Notas;
                            ticketVendedorExterno += r.ValorTotal;
                            break;
                    }

                });
                // Example: 30,000 over 40 phone invoices gives 750. With no invoices the month is
                // still appended, with ValorMensal at its default value.
                if (notasTelePecas > 0)
                {
                    ticketTelePecasMes = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round(ticketTelePecas / notasTelePecas)
                    };
                }
                else
                {
                    // Appending even without invoices keeps this list the same length as the other
                    // two.
                    ticketTelePecasMes = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo
                    };
                }
                forcaVendas.MedioTelePecas.Add(ticketTelePecasMes);

                if (notasBalcao > 0)
                {
                    ticketAtendimentoMes = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round(ticketAtendimentoBalcao / notasBalcao)
                    };
                }
                else
                {
                    ticketAtendimentoMes = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo
                    };
                }
                forcaVendas.MedioBalcaoAtendimento.Add(ticketAtendimentoMes);

                if (notasExterno > 0)
                {
                    ticketVendedorMes = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round(ticketVendedorExterno / notasExterno)
                    };
                }
                else
                {
                    ticketVendedorMes = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo
                    };
                }
                forcaVendas.MedioVendedorExterno.Add(ticketVendedorMes);

            });
            return forcaVendas;
        }

        /// <summary>
        /// Returns the detailed report rows of one force for the filter's month, together with
        /// their count.
        /// </summary>
        public DetalhesTicketMedioForcaVendasModel ObterDetalhesTicketMedioForcaVendasBalcao(FiltroConsultaGraficosModel filtro, string tipo)
        {
            // Only the codes "T", "E" and "B" are accepted; any other value, including null,
            // throws BeltaroException with the warning status code.
            if(tipo != "T" && tipo != "E" && tipo != "B")
                throw new BeltaroException("Não existe esse tipo força!", null, CodigoStatusWarning);

            // The detailed filter is built from the filter's own Data, so the listing covers the
            // date carried in the filter.
            FiltroRelatorioDetalhadoGraficosModel filtroRelat = new FiltroRelatorioDetalhadoGraficosModel(filtro, filtro.Data, 'P');
            var detalhes = ConsultaDetalhesRelatorioGraficos(filtroRelat, false);
            // Rows are filtered in memory after the query, keeping only those whose Forca matches
            // the converted tipo.
            List<RelatorioDetalhadoGraficosModel> detalhesForca = detalhes.Where(x => x.Forca == tipo.ToChar()).ToList();

            // Total equals the number of rows returned for that force, so it is 0 when the force
            // had no rows.
            DetalhesTicketMedioForcaVendasModel detalhesTicketMedio = new DetalhesTicketMedioForcaVendasModel()
            {
                Detalhes = detalhesForca,
                Total = detalhesForca.Count
            };

            return detalhesTicketMedio;
        }
    }
}
