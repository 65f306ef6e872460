/*
 * Builds the data behind several dashboard charts and a seller picker: a monthly line chart of the
 * share of stock cost whose last exit is 180 or 360 days old, and, for one seller, a monthly bar
 * chart of the top ten clients plus revenue and profit pie charts. Each chart method converts the
 * incoming FiltroConsultaGraficosModel into a FiltroRelatorioGraficosModel, queries report rows,
 * and hands them to a private helper. The helper walks the periods through an OperaSobre… callback
 * and collects one entry per period. The public method then turns those entries into
 * DadosGraficoModel datasets for FuncoesDashboard.MontaDadosGrafico, leaving a chart structure
 * empty when all its values are zero. BuscaDepartamentos and BuscaVendedores narrow department and
 * seller lists, and SelecionaTimeDeVendas runs a multi-choice sales-team selection query.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Extensions;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using BeltaroComp = MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class GraficosRelatoriosModulo : BaseModulo
    {
        #region [NIVEL OBSOLESCÊNCIA - GRAFICO]
        /// <summary>
        /// Returns the obsolescence line chart; when the 180-day and 360-day series are both all
        /// zero, NivelObsolescencia keeps a fresh EstruturaGrafico with no Grafico set, and the
        /// date and id lists stay empty.
        /// </summary>
        public GraficoNivelObsolescencia ObterNivelObsolencia(FiltroConsultaGraficosModel filtro)
        {
            FiltroRelatorioGraficosModel FiltroNovo = new FiltroRelatorioGraficosModel(filtro);

            // The stock report is queried once using filtro.MesesParaCalculo, and the helper
            // splits it into one 180-day entry and one 360-day entry for each period it visits.
            NivelObsolescencia grafico = ObterNivelObsolescencia(new OperaSobreIntervaloMesEstoquePecas()
            {
                Relatorio = ConsultaRelatorioGraficoEstoquePecas(FiltroNovo, true, filtro.MesesParaCalculo),
                DataInicial = FiltroNovo.DataInicial,
                DataFinal = FiltroNovo.DataFinal
            });
            GraficoNivelObsolescencia graficoRetorno = new GraficoNivelObsolescencia() { NivelObsolescencia = new EstruturaGrafico(), ListaDataNivelObsolescencia = new List<DateTime>(), ListaIdLinhas = new List<string>() };

            List<decimal> resultado180 = new List<decimal>();
            List<decimal> resultado360 = new List<decimal>();

            DadosGraficoModel dadosgrafico = new DadosGraficoModel() { Dataset = new List<List<decimal>>(), labels = new List<string>(), TipoGrafico = "line", LabelsChave = new List<string>() };
            // Counts the zero months; the 180-day series is drawn only when at least one month is
            // non-zero, and an empty series counts as all zero because 0 equals Count.
            var validarDados = grafico.PercentualObsoleto180Dias.Where(x => x.ValorMensal.IsEqual(0)).ToList().Count;
            if (validarDados != grafico.PercentualObsoleto180Dias.Count)
            {
                foreach (var item in grafico.PercentualObsoleto180Dias)
                {
                    resultado180.Add((decimal)item.ValorMensal);
                }
                dadosgrafico.Dataset.Add(resultado180);
                dadosgrafico.LabelsChave.Add("Obsoleto 180 Dias (%)");
                graficoRetorno.ListaIdLinhas.Add("O1");
            }

            var validarDados1 = grafico.PercentualObsoleto360Dias.Where(x => x.ValorMensal.IsEqual(0)).ToList().Count;
            // The 360-day series is also drawn whenever the 180-day one was, so a drawn chart
            // always gets the x-axis labels and dates, which come only from this loop; both series
            // are filled by the same callback, so they share length and period order.
            if (validarDados1 != grafico.PercentualObsoleto360Dias.Count || validarDados != grafico.PercentualObsoleto180Dias.Count)
            {
                foreach (var item in grafico.PercentualObsoleto360Dias)
                {
                    resultado360.Add((decimal)item.ValorMensal);
                    dadosgrafico.labels.Add(item.Periodo.MesAno.ToString());
                    graficoRetorno.ListaDataNivelObsolescencia.Add(item.Periodo.Data.Date);
                }

                dadosgrafico.Dataset.Add(resultado360);
                dadosgrafico.LabelsChave.Add("Obsoleto 360 Dias (%)");
                graficoRetorno.ListaIdLinhas.Add("O3");

                // MontaDadosGrafico runs only here, after every dataset and label is in place.
                var Estrutura = new FuncoesDashboard().MontaDadosGrafico(dadosgrafico);
                graficoRetorno.NivelObsolescencia.Grafico = Estrutura;
                graficoRetorno.NivelObsolescencia.TipoGrafico = "line";
            }

            return graficoRetorno;
        }

        /// <summary>
        /// Computes, for each period, the rounded percentage of total stock cost whose exit date is
        /// 180 to 360 days old and the percentage that is 360 or more days old.
        /// </summary>
        private NivelObsolescencia ObterNivelObsolescencia(OperaSobreIntervaloMesEstoquePecas operacao)
        {
            NivelObsolescencia resultadoFinal = new NivelObsolescencia();

            VendaMensalModel resultadoObsoleto180Dias = new VendaMensalModel();
            VendaMensalModel resultadoObsoleto360Dias = new VendaMensalModel();

            // Each call of this callback receives a period and its report rows and appends exactly
            // one entry to each of the two lists, keeping them the same length and in call order.
            OperaSobreIntervaloMesesEstoquePecasGrafico(operacao, (resultado) =>
            {
                double CustoTotalObsoleto = 0;
                double CustoObsoleto180 = 0;
                double CustoObsoleto360 = 0;

                foreach (var item in resultado.Relatorio)
                {
                    CustoTotalObsoleto += item.CustoEstoque;

                    // Age is measured from one month before the period date: a row counts toward
                    // 180 days when its exit date lies between 360 and 180 days before that point,
                    // both bounds inclusive, and toward 360 days when it lies 360 or more days
                    // back.
                    if (item.DtaSaida.Date <= resultado.Periodo.Data.AddMonths(-1).AddDays(-180) && item.DtaSaida.Date >= resultado.Periodo.Data.AddMonths(-1).AddDays(-360))
                        CustoObsoleto180 += item.CustoEstoque;
					if (item.DtaSaida.Date <= resultado.Periodo.Data.AddMonths(-1).AddDays(-360))
						CustoObsoleto360 += item.CustoEstoque;
				}

                // Percentages are taken against all stock cost in the period and rounded to whole
                // numbers with Math.Round's default to-even rule. For example, 250 of 1000 gives
                // 25, and 125 of 1000 gives 12.5, which rounds to 12. A zero or negative total
                // yields 0 for both series instead of dividing.
                if (CustoTotalObsoleto > 0)
                {
                    resultadoObsoleto180Dias = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round((CustoObsoleto180 / CustoTotalObsoleto) * 100)
                    };
                    resultadoObsoleto360Dias = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = Math.Round((CustoObsoleto360 / CustoTotalObsoleto) * 100)
                    };
                }
                else
                {
                    resultadoObsoleto180Dias = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = 0
                    };
                    resultadoObsoleto360Dias = new VendaMensalModel()
                    {
                        Periodo = resultado.Periodo,
                        ValorMensal = 0
                    };
                }

                resultadoFinal.PercentualObsoleto180Dias.Add(resultadoObsoleto180Dias); // Envia Objeto com ValorMensal e Periodo
                resultadoFinal.PercentualObsoleto360Dias.Add(resultadoObsoleto360Dias); // Envia Objeto com ValorMensal e Periodo

                return;
            });

            return resultadoFinal;
        }
        #endregion

        #region [FAT - VENDEDOR TOP 10 - GRAFICO]

        /// <summary>
        /// Keeps only the sellers from the FiltroRelatorioGraficosModel overload whose
        /// NomeDepartamento equals departamento exactly, using ordinal string comparison.
        /// </summary>
        public List<Vendedores> BuscaVendedores(FiltroConsultaGraficosModel filtro, string departamento)
        {
            FiltroRelatorioGraficosModel FiltroNovo = new FiltroRelatorioGraficosModel(filtro);

            List<Vendedores> ListaRetorno;

            #region VENDEDORES
            ListaRetorno = BuscaVendedores(FiltroNovo);

            ListaRetorno = ListaRetorno.Where(x => x.NomeDepartamento == departamento).ToList();
            #endregion

            return ListaRetorno;
        }

        /// <summary>
        /// Reduces the department list to names, dropping a name when it equals the one kept just
        /// before it; only adjacent repeats are removed, so the result is distinct only if the base
        /// list arrives grouped by name.
        /// </summary>
        public List<Departamentos> BuscaDepartamentos(FiltroConsultaGraficosModel filtro)
        {
            FiltroRelatorioGraficosModel FiltroNovo = new FiltroRelatorioGraficosModel(filtro);

            #region DEPARTAMENTOS
            List<Departamentos> listaBase = BuscaDepartamentos(FiltroNovo);

            List<Departamentos> ListaRetorno = new List<Departamentos>();
            // The sentinel starts with an empty name, so leading entries whose name is empty are
            // skipped; after that, each entry is compared with the last one added.
            Departamentos departamentoVazio = new Departamentos();
            departamentoVazio.NomeDepartamento = "";
            foreach (var item in listaBase)
            {
                if (item.NomeDepartamento != departamentoVazio.NomeDepartamento)
                {
                    departamentoVazio = new Departamentos() { NomeDepartamento = item.NomeDepartamento };
                    ListaRetorno.Add(departamentoVazio);
                }
            }
            #endregion

            return ListaRetorno;
        }
        public GraficoFaturamentoTop10 ObterVendedorTOP10(FiltroConsultaGraficosModel filtro, long codigoVendedor)
        {
            FiltroRelatorioGraficosModel FiltroNovo = new FiltroRelatorioGraficosModel(filtro);

            FaturamentoTop10Geral grafico = ObterVendedorTOP10(new OperaSobreIntervaloMesTopDezGrafico()
            {
                Relatorio = ConsultaRelatorioTopClientesVendedor(FiltroNovo, codigoVendedor),
                DataInicial = FiltroNovo.DataInicial,
                DataFinal = FiltroNovo.DataFinal
            }, filtro, codigoVendedor); 
            // Any of the three charts whose values are all zero is left as an empty
            // EstruturaGrafico.
            GraficoFaturamentoTop10 retornoGrafico = new GraficoFaturamentoTop10() { GraficoBarraMeses = new EstruturaGrafico(), GraficoPizzaFaturamento = new EstruturaGrafico(), GraficoPizzaLucro = new EstruturaGrafico(), ListaIdBarra = new List<string>(), ListaDataBarra = new List<DateTime>()};

            List<decimal> resultado = new List<decimal>();
            List<decimal> resultado1 = new List<decimal>();
            List<decimal> resultado2 = new List<decimal>();

            DadosGraficoModel barGrafico = new DadosGraficoModel() { Dataset = new List<List<decimal>>(), labels = new List<string>(), TipoGrafico = "bar", LabelsChave = new List<string>() };
            var validarDados = grafico.GraficoClientes.Where(x => x.Faturamento.IsEqual(0)).ToList().Count;
            // GroupBy keeps the order in which months first appear, and the helper adds one entry
            // per top client per period in a fixed client order, so the position index within each
            // group identifies the same client across months.
            var graficoCompleto = grafico.GraficoClientes.GroupBy(x => x.AnoMes).Select(group => group.ToList()).ToList();
            // The i-th month group is paired by position with ListaPeriodo[i] for the x-axis label
            // and date.
            List<PeriodoMensalModel> ListaPeriodo = ObterIntervaloAnoMes(filtro.Data.AddMonths(-filtro.MesesParaCalculo), filtro.Data);
            int i = 0;
            if (validarDados != grafico.GraficoClientes.Count)
            {
                foreach (List<TopLinhaVendedor> item in graficoCompleto)
                {
                    foreach (var (value, index) in item.Select((value, index) => (value, index)))
                    {
                        resultado = new List<decimal>();
                        resultado.Add((decimal)value.Faturamento);
                        // The first group creates one dataset per client, labelled with the client
                        // name, because LabelsChave grows from zero up to item.Count; later groups
                        // find it full and append to Dataset[index]. For example, three clients
                        // over two months give three datasets of two values each.
                        if (barGrafico.LabelsChave.Count >= item.Count)
                        {
                            List<decimal> total = barGrafico.Dataset[index];
                            total.AddRange(resultado);
                            barGrafico.Dataset[index] = total;
                        }
                        else
                        {
                            barGrafico.LabelsChave.Add(value.Nome);
                            barGrafico.Dataset.Add(resultado);
                        }
                        // ListaIdBarra gets one client code per bar in month-major order, so it
                        // ends with clients × months entries.
                        retornoGrafico.ListaIdBarra.Add(value.Cliente.ToString());
                    }
                    retornoGrafico.ListaDataBarra.Add(ListaPeriodo[i].Data);
                    barGrafico.labels.Add(ListaPeriodo[i].MesAno.ToString());
                    i++;
                }
            
                var Estrutura = new FuncoesDashboard().MontaDadosGrafico(barGrafico);
                retornoGrafico.GraficoBarraMeses.Grafico = Estrutura;
                retornoGrafico.GraficoBarraMeses.TipoGrafico = "bar";
            }

            DadosGraficoModel pizzaFaturamento = new DadosGraficoModel() { Dataset = new List<List<decimal>>(), labels = new List<string>(), TipoGrafico = "pie", LabelsChave = new List<string>() };
            // The pie lists include the trailing OUTROS entry added by the helper, so it is drawn
            // as the last slice.
            var validarDados1 = grafico.GraficoClientesPizza.Where(x => x.Faturamento.Equals(0)).ToList().Count;
            if (validarDados1 != grafico.GraficoClientesPizza.Count)
            {
                foreach (var item in grafico.GraficoClientesPizza)
                {
                    resultado1.Add((decimal)item.Faturamento);
                    pizzaFaturamento.labels.Add(item.Nome);
                }
                pizzaFaturamento.LabelsChave.Add("Share Faturamento na Carteira");

                pizzaFaturamento.Dataset.Add(resultado1);
                var Estrutura = new FuncoesDashboard().MontaDadosGrafico(pizzaFaturamento);
                retornoGrafico.GraficoPizzaFaturamento.Grafico = Estrutura;
                retornoGrafico.GraficoPizzaFaturamento.TipoGrafico = "pie";
            }

            DadosGraficoModel pizzaLucro = new DadosGraficoModel() { Dataset = new List<List<decimal>>(), labels = new List<string>(), TipoGrafico = "pie", LabelsChave = new List<string>() };
            var validarDados2 = grafico.GraficoClientesPizza.Where(x => x.Lucro.IsEqual(0)).ToList().Count;
            if (validarDados2 != grafico.GraficoClientesPizza.Count)
            {
                foreach (var item in grafico.GraficoClientesPizza)
                {
                    resultado2.Add((decimal)item.Lucro);
                    pizzaLucro.labels.Add(item.Nome);
                }
                pizzaLucro.LabelsChave.Add("Share Lucro na Carteira");
                pizzaLucro.Dataset.Add(resultado2);
                var Estrutura = new FuncoesDashboard().MontaDadosGrafico(pizzaLucro);
                retornoGrafico.GraficoPizzaLucro.Grafico = Estrutura;
                retornoGrafico.GraficoPizzaLucro.TipoGrafico = "pie";
            }
            return retornoGrafico;
        }

        /// <summary>
        /// Picks the first ten clients of the report, then gathers their per-period totals, their
        /// overall totals, and one OUTROS total.
        /// </summary>
        private FaturamentoTop10Geral ObterVendedorTOP10(OperaSobreIntervaloMesTopDezGrafico operacao, FiltroConsultaGraficosModel filtro, long codigoVendedor)
        {
            FiltroRelatorioGraficosModel FiltroNovo = new FiltroRelatorioGraficosModel(filtro);

            FaturamentoTop10Geral resultadoFinal = new FaturamentoTop10Geral();
            List<RelatorioTopDez> Lista = operacao.Relatorio;

            int contador = 0;
            string ListaClientes = "";

            List<ListaClientes> cliente = new List<ListaClientes>();

            // Takes at most the first ten rows in the order the query returned them; for an empty
            // report, GetRange with a count of 0 yields an empty list.
            List<RelatorioTopDez> Lista2 = Lista.GetRange(0, Lista.Count() <= 10 ? Lista.Count() : 10);
            foreach (var item in Lista2)
            {
                ListaClientes listaClientes = new ListaClientes();
                listaClientes.Codigo = item.Cliente;
                listaClientes.Nome = item.Nome.Trim();
                listaClientes.IndiceGrafico = contador;
                // Builds a comma-separated code list: the first nine codes get a trailing ", " and
                // the tenth gets none. Ten clients give a list with no trailing separator, while
                // clients 5 and 7 give "5, 7, " until the TrimEnd below removes the tail.
                if (contador < 9)
                {
                    ListaClientes += listaClientes.Codigo.ToString() + ", ";
                }
                else if (contador == 9)
                {
                    ListaClientes += listaClientes.Codigo.ToString();
                }
                cliente.Add(listaClientes);
                contador++;
            }
            // With no clients, the list becomes "-1", so the following queries still receive a
            // non-empty list; the TrimEnd then drops the separator left over when fewer than ten
            // codes were written.
            ListaClientes = string.IsNullOrEmpty(ListaClientes) ? "-1" : ListaClientes;
            ListaClientes = ListaClientes.TrimEnd(new Char[] { ',', ' ' });

            // Per-period rows for only those clients replace the original report before the period
            // walk.
            List<RelatorioTopDez> listacliente = ConsultaRelatorioFaturamentoTop10(FiltroNovo, ListaClientes, codigoVendedor);

            operacao.Relatorio = listacliente;
            OperaSobreIntervaloMesesTopDezGrafico(operacao, (resultado) =>
            {
                // Each top client gets an entry for every period even without rows, with zero
                // revenue and profit, which keeps the bar chart's per-index alignment across
                // months.
                foreach (var item in cliente)
                {
                    TopLinhaVendedor topLinha = new TopLinhaVendedor();
                    var relat = resultado.Relatorio.Where(x => x.Cliente == item.Codigo);
                    topLinha.Cliente = item.Codigo;
                    topLinha.Nome = item.Nome;
                    // AnoMes is the period as a yyyyMM number, i.e. year × 100 + month, which is
                    // the key the bar chart groups by.
                    topLinha.AnoMes = BeltaroComp.StringExtensionMethods.ToLong(resultado.Periodo.Data.ToString("yyyyMM"));
                    foreach (var linha in relat)
                    {
                        topLinha.Faturamento += linha.ValorTotal;
                        topLinha.Lucro += linha.LucroBruto;
                    }
                    resultadoFinal.GraficoClientes.Add(topLinha);
                }

                return;
            });

            // Each pie slice sums one client's per-period entries over the whole range, in top-ten
            // order.
            foreach (var item in cliente)
            {
                var relatorio = resultadoFinal.GraficoClientes.Where(x => x.Cliente == item.Codigo);
                TopLinhaVendedor topLinhaPizza = new TopLinhaVendedor();
                foreach (var item1 in relatorio)
                {
                    topLinhaPizza.Nome = item1.Nome;
                    topLinhaPizza.Faturamento += item1.Faturamento;
                    topLinhaPizza.Lucro += item1.Lucro;
                    topLinhaPizza.Cliente = item1.Cliente;
                }
                resultadoFinal.GraficoClientesPizza.Add(topLinhaPizza);
            }

            // Rows from the client-list overload of ConsultaRelatorioTopClientesVendedor are
            // folded into a single OUTROS slice. The slice is added after the top clients even
            // when the query returns nothing, in which case its totals stay zero.
            List<RelatorioFaturamentoTop> relatClientesVendedor = ConsultaRelatorioTopClientesVendedor(FiltroNovo, ListaClientes, codigoVendedor);
            TopLinhaVendedor outrosVendedor = new TopLinhaVendedor();
            foreach (var item1 in relatClientesVendedor)
            {
                outrosVendedor.Nome = "OUTROS";
                outrosVendedor.Lucro += item1.LucroBruto;
                outrosVendedor.Faturamento += item1.ValorTotal;
            }
            if (relatClientesVendedor.Count == 0)
            {
                outrosVendedor.Nome = "OUTROS";
                outrosVendedor.Lucro += 0;
                outrosVendedor.Faturamento += 0;
            }

            resultadoFinal.GraficoClientesPizza.Add(outrosVendedor);

            resultadoFinal.ListaClientes = cliente;

            return resultadoFinal;
        }
        #endregion

        #region [FAT - PERSONALIZAÇÃO]

        /// <summary>
        /// Runs a multi-choice selection of the sellers of dados.Empresa whose department
        /// identification is B or T or who are flagged external, with dados.Selecionados
        /// preselected, and returns the executed SelRegistro.
        /// </summary>
        public BeltaroComp.SelRegistro SelecionaTimeDeVendas(SelRegistroTimeDePecasModel dados)
        {
            string commandt = $@"SELECT
							FV.EMPRESA,
							FV.REVENDA,
							FV.VENDEDOR,
							FV.NOME
						FROM
							FAT_VENDEDOR FV,
							GER_DEPARTAMENTO GD 
						WHERE
							GD.EMPRESA = FV.EMPRESA
							AND GD.REVENDA = FV.REVENDA
							AND GD.DEPARTAMENTO = FV.DEPARTAMENTO
							AND (GD.IDENTIFICACAO IN ('B', 'T') OR FV.EXTERNO = 'S')
							AND FV.EMPRESA = {dados.Empresa}
						ORDER BY
							FV.EMPRESA,
							FV.REVENDA,
							FV.VENDEDOR";
            // fCampoChave names the three key columns in the same order as the first three
            // selected columns and the ORDER BY. Colunas labels the four selected columns by
            // position, so NOME appears under Descrição.
            BeltaroComp.SelRegistro sel = new BeltaroComp.SelRegistro()
            {
                fCampoChave = "Empresa;Revenda;Vendedor",
                fCaption = "Seleção Time de Vendas",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fChaveTipoString = false,
                Colunas = new String[] { "Empresa", "Revenda", "Vendedor", "Descrição" },
                fCommandText = commandt,
                fMultiplaEscolha = true,
                fSelecionados = dados.Selecionados,
                fIndice = 0
            };
            sel.execute();
            return sel;
        }

        #endregion
    }
}
