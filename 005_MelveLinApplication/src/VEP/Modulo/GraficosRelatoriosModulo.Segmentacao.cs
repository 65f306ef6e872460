/*
 * Builds dashboard chart data that breaks sales from the 'P' report down by segment, for two
 * periods: one filter built from the request alone and one built with the current date. Each
 * public chart method runs ConsultaRelatoriosGraficos for both filters and groups the rows by
 * trimmed segment description. It then passes the grouped values to
 * FuncoesDashboard.MontaDadosGrafico as a single-dataset pie or bar chart. The aggregations read
 * the FAT_SEGMENTO catalogue to recover a code for rows that have none, and they write that code
 * back into the report rows. ObterDetalhesSegmentacao serves the drill-down by returning the
 * detailed rows whose description matches a chosen label.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Application.VEP.Modulo
{
	public partial class GraficosRelatoriosModulo : BaseModulo
    {
		#region ObterSegmentacaoUltimosMeses
		/// <summary>
		/// Returns two pie charts of sales by segment, one per filter. The plotted values are
		/// per-segment totals in rounded thousands, not the percentages that ObterSegmentacao also
		/// computes.
		/// </summary>
		public GraficoBalcaoSegmento ObterSegmentacaoUltimosMeses(FiltroConsultaGraficosModel filtro)
        {
			var filtroDoze = new FiltroRelatorioGraficosModel(filtro);
			// This filter is anchored on DateTime.Now, so the current-period chart depends on the
			// server clock at the moment of the call.
			var filtroMesAtual = new FiltroRelatorioGraficosModel(filtro, DateTime.Now);
			var listaDozeMeses = ObterSegmentacao(new OperaSobreIntervaloMesModel()
            {
                Relatorio = ConsultaRelatoriosGraficos(filtroDoze, 'P'),
                DataInicial = filtroDoze.DataInicial,
                DataFinal = filtroDoze.DataFinal
            });
			var listaMesAtual = ObterSegmentacao(new OperaSobreIntervaloMesModel()
			{
				Relatorio = ConsultaRelatoriosGraficos(filtroMesAtual, 'P'),
				DataInicial = filtroMesAtual.DataInicial,
				DataFinal = filtroMesAtual.DataFinal
			});

			// Every chart holder and id list is created up front, so when a chart is skipped the
			// caller still gets empty structures rather than null.
			var result = new GraficoBalcaoSegmento()
			{
				BalcaoSegmentoDozeMeses = new EstruturaGrafico(),
				BalcaoSegmentoAtual = new EstruturaGrafico(),
				ListaIdPizzaDozeMeses = new List<string>(),
				ListaIdPizzaMesAtual = new List<string>()
			};
			var listaDataDozeMeses = new List<decimal>();
			var listaDataMesAtual = new List<decimal>();
			var graficodozemeses = new DadosGraficoModel()
			{
				Dataset = new List<List<decimal>>(),
				labels = new List<string>(),
				TipoGrafico = "pie",
				LabelsChave = new List<string>()
			};
			// A chart is built unless every entry has segment code 0. For example, codes [0, 0]
			// skip the chart, while [0, 3] build it with both entries, including the 0 one. An
			// empty list also skips it, because 0 equals 0, and entries with a null code count as
			// segmented.
			var semSegmentoDoze = listaDozeMeses.Where(x => x.Segmento == 0).ToList();
            if (semSegmentoDoze.Count != listaDozeMeses.Count)
            {
                // Data, labels and ids are filled in one pass, so index i in each list refers to
                // the same segment.
                foreach (var dozemeses in listaDozeMeses)
                {
                    listaDataDozeMeses.Add(Convert.ToDecimal(dozemeses.MediaBalcao));
                    graficodozemeses.labels.Add(dozemeses.Descricao);
                    result.ListaIdPizzaDozeMeses.Add(dozemeses.Descricao);
                }
                graficodozemeses.LabelsChave.Add("Gráfico Doze Meses");
				graficodozemeses.Dataset.Add(listaDataDozeMeses);
                // LabelsChave gets exactly one entry to match the single dataset added just above.
                var grafico = new FuncoesDashboard().MontaDadosGrafico(graficodozemeses);
                result.BalcaoSegmentoDozeMeses.Grafico = grafico;
                result.BalcaoSegmentoDozeMeses.TipoGrafico = graficodozemeses.TipoGrafico;
            }

			var graficoMesAtual = new DadosGraficoModel()
			{
				Dataset = new List<List<decimal>>(),
				labels = new List<string>(),
				TipoGrafico = "pie",
				LabelsChave = new List<string>()
			};
			// The same gate is checked separately for the current period, so one chart can be
			// filled while the other stays empty.
			var semSegmentoMes = listaMesAtual.Where(x => x.Segmento == 0).ToList();
			if (semSegmentoMes.Count != listaMesAtual.Count)
			{
				foreach (var mesAtual in listaMesAtual)
				{
					listaDataMesAtual.Add(Convert.ToDecimal(mesAtual.MediaBalcao));
					graficoMesAtual.labels.Add(mesAtual.Descricao);
					result.ListaIdPizzaMesAtual.Add(mesAtual.Descricao);
				}
				graficoMesAtual.LabelsChave.Add("Gráfico Mes Atual");
				graficoMesAtual.Dataset.Add(listaDataMesAtual);
				var grafico = new FuncoesDashboard().MontaDadosGrafico(graficoMesAtual);
				result.BalcaoSegmentoAtual.Grafico = grafico;
				result.BalcaoSegmentoAtual.TipoGrafico = graficodozemeses.TipoGrafico;
			}


			return result;
        }

        /// <summary>
        /// Groups the report rows into one entry per trimmed segment description, summing sales and
        /// gross profit. It then scales the totals to rounded thousands and gives each entry its
        /// fraction of the scaled total.
        /// </summary>
        private List<VendasBalcaoSegmento> ObterSegmentacao(OperaSobreIntervaloMesModel operacao)
        {
			var resultSql = new List<SqlSegmento>();
			var Result = new List<VendasBalcaoSegmento>();
			double SomaTotal = 0;
            #region Lista de segmentos comparaveis
            // The catalogue is loaded on every call and is consulted only for rows whose segment
            // code is null.
            var sqlWhere = @"SELECT SEGMENTO as Segmento, DES_SEGMENTO as DesSegmento
								from FAT_SEGMENTO
								ORDER BY SEGMENTO";

            resultSql = DbContext.ObterLista<SqlSegmento>(sqlWhere);
			#endregion

			// The locals declared inside the callback start fresh on each invocation, while Result
			// keeps growing across invocations, so groups merge across everything the helper
			// passes in.
			OperaSobreInvervaloMeses(operacao, resultado =>
            {
                #region Listagem dos Dados

                var Descsegmento = "";
				var Segmento = (int?)0;
                var valorTotal = (double)0;
				var LucroBruto = (double)0;

				foreach (var registro in resultado.Relatorio)
                {
					//verificando se a descrição do segmento é vazio
					if (!string.IsNullOrEmpty(registro.DescricaoSegmento))
                    {
						// Trimming lets descriptions that differ only by padding fall into the
						// same group.
						Descsegmento = registro.DescricaoSegmento.Trim();
						Segmento = registro.Segmento;
                    }
                    else
                    {
						// For an empty description Segmento still holds the previous row's code
						// here, but the next block replaces it.
						Descsegmento = "NÃO SEGMENTADO";
					}

					// Both branches leave Segmento equal to this row's code and take this row's
					// totals. After this block the running values therefore describe the current
					// row only, and nothing carries over between rows except through Result.
					if (registro.Segmento != Segmento)
                    {
						Segmento = registro.Segmento;
						valorTotal = registro.ValorTotal;
						LucroBruto = registro.LucroBruto;
					}
                    else
                    {
						valorTotal = registro.ValorTotal;
						LucroBruto = registro.LucroBruto;
					}

					//verificando Segmento == null
					//caso for null o buscar descrição na consulta de segmentos existentes
					if (registro.Segmento == null)
                    {
						// The match is an exact, case-sensitive comparison of the trimmed
						// catalogue text. A row with an empty description therefore searches for
						// the literal "NÃO SEGMENTADO" text.
						if (resultSql.Any(x => x.DesSegmento.Trim() == Descsegmento))
                        {
							var segmentoSql = resultSql.Find(x => x.DesSegmento.Trim() == Descsegmento);
							// This writes into the report row itself, so the list held by operacao
							// is changed for any later reader.
							registro.Segmento = segmentoSql.Segmento;
							Segmento = registro.Segmento;
                        }
                        else
                        {
							// Only the stored row text changes. Descsegmento keeps the original
							// trimmed text, so the row still groups under it, with a null code.
							registro.DescricaoSegmento = "NÃO SEGMENTADO";
						}
					}
					//verificando se o registro da lista
					//Caso exista apenas agrega os valores
					//Caso não exista atribui os valores para o objeto
					if (Result.Any(x => x.Descricao == Descsegmento))
                    {
                        // Grouping is by description, and an entry keeps the code of the first row
                        // that created it. Rows "VAREJO" at 1,000 and "VAREJO " at 500 end as one
                        // entry at 1,500.
                        var retorno1 = Result.Find(x => x.Descricao == Descsegmento);
                        retorno1.MediaBalcao += valorTotal;
                        retorno1.LucroBruto += LucroBruto;
                    }
                    else
                    {
                        //preenchendo model para lista
                        var retorno1 = new VendasBalcaoSegmento()
                        {
                            Descricao = Descsegmento,
                            Segmento = Segmento,
                            MediaBalcao = valorTotal,
                            LucroBruto = LucroBruto
                        };

                        Result.Add(retorno1);
                    }

                }
				#endregion
			});
			//calculando a Porcentagem e media de um mil 
			//pela proposta de grafico já que o gráfico de pizza aceita apenas números inteiros
			foreach (var registro in Result)
			{
				// Math.Round with no mode rounds midpoints to even: 2,500 gives 2, 3,500 gives 4,
				// and 400 gives 0.
				registro.MediaBalcao = Math.Round(registro.MediaBalcao / 1000);
				registro.LucroBruto = Math.Round(registro.LucroBruto / 1000);
				// The sum is taken after rounding, so the fractions computed below add up to one
				// over the scaled values.
				SomaTotal += registro.MediaBalcao;
			}
			foreach (var registro in Result)
			{
				// The result is a fraction, not a value multiplied by 100. Scaled totals of 30 and
				// 70 give 0.3 and 0.7.
				registro.PercentualBalcao = registro.MediaBalcao / SomaTotal;
			}
			return Result;
        }
        #endregion

        #region ObterDetalhesSegmentacao
        /// <summary>
        /// Returns the detailed 'P' rows whose description equals the chosen label, together with
        /// their count.
        /// </summary>
        public DetalhesSegmentacaoModel ObterDetalhesSegmentacao(FiltroConsultaGraficosModel filtro, string descSegmento)
        {
            // ToUpper uses the current culture. The comparison below is case-sensitive against the
            // stored text, so a stored description with lowercase letters never matches.
            string descSegmentoAux = descSegmento.ToUpper();

			var filtrotabela = new FiltroRelatorioDetalhadoGraficosModel(filtro, 'P');
			var consultaTabela = ConsultaDetalhesRelatorioGraficos(filtrotabela, false);

            foreach (var registro in consultaTabela)
            {
                // Filling empty descriptions lets a drill-down on the "NÃO SEGMENTADO" slice find
                // the rows that the aggregation grouped there. It also keeps the Trim below from
                // running on a null description.
                if (string.IsNullOrEmpty(registro.DescricaoSegmento))
                {
					registro.DescricaoSegmento = "NÃO SEGMENTADO";
                }
            }

			var Result = consultaTabela.Where(x => x.DescricaoSegmento.Trim() == descSegmentoAux).ToList();
			// Total always equals the number of rows returned in Detalhes.
			return new DetalhesSegmentacaoModel()
			{
				Detalhes = Result,
				Total = Result.Count
			};
		}
        #endregion

        #region ObterLucroBrutoSegmentado
        /// <summary>
        /// Returns two bar charts of gross profit as a whole-number percentage of sales for each
        /// segment, one per filter.
        /// </summary>
        public GraficosLucroBruto ObterLucroBrutoSegmentado(FiltroConsultaGraficosModel filtro)
        {
			var filtroDoze = new FiltroRelatorioGraficosModel(filtro);
			var filtroMesAtual = new FiltroRelatorioGraficosModel(filtro, DateTime.Now);
			var listaDozeMeses = ObterLucroBrutoSegmentado(new OperaSobreIntervaloMesModel()
			{
				Relatorio = ConsultaRelatoriosGraficos(filtroDoze, 'P'),
				DataInicial = filtroDoze.DataInicial,
				DataFinal = filtroDoze.DataFinal
			});
			var listaMesAtual = ObterLucroBrutoSegmentado(new OperaSobreIntervaloMesModel()
			{
				Relatorio = ConsultaRelatoriosGraficos(filtroMesAtual, 'P'),
				DataInicial = filtroMesAtual.DataInicial,
				DataFinal = filtroMesAtual.DataFinal
			});

			var result = new GraficosLucroBruto()
			{
				LucroBrutoDozeMeses = new EstruturaGrafico(),
				LucroBrutoAtual = new EstruturaGrafico(),
				ListaIdDozeMeses = new List<string>(),
				ListaIdMesAtual = new List<string>()
			};
			var listaDataDozeMeses = new List<decimal>();
			var listaDataMesAtual = new List<decimal>();
			var graficodozemeses = new DadosGraficoModel()
			{
				Dataset = new List<List<decimal>>(),
				labels = new List<string>(),
				TipoGrafico = "bar",
				LabelsChave = new List<string>()
			};
			// This uses the same all-codes-zero gate as the pie charts. An empty list leaves the
			// chart unfilled.
			var semSegmentoDoze = listaDozeMeses.Where(x => x.Segmento == 0).ToList();
			if (semSegmentoDoze.Count != listaDozeMeses.Count)
			{
				foreach (var dozemeses in listaDozeMeses)
				{
					// Only the margin is plotted; the summed sales and profit stay inside the
					// entries.
					listaDataDozeMeses.Add(Convert.ToDecimal(dozemeses.PercentualLucroBruto));
					graficodozemeses.labels.Add(dozemeses.Descricao);
					result.ListaIdDozeMeses.Add(dozemeses.Descricao);
				}
				graficodozemeses.LabelsChave.Add("Lucro Bruto Segmentado");
				graficodozemeses.Dataset.Add(listaDataDozeMeses);
				var grafico = new FuncoesDashboard().MontaDadosGrafico(graficodozemeses);
				result.LucroBrutoDozeMeses.Grafico = grafico;
				result.LucroBrutoDozeMeses.TipoGrafico = graficodozemeses.TipoGrafico;
			}

			var graficoMesAtual = new DadosGraficoModel()
			{
				Dataset = new List<List<decimal>>(),
				labels = new List<string>(),
				TipoGrafico = "bar",
				LabelsChave = new List<string>()
			};
			var semSegmentoMes = listaMesAtual.Where(x => x.Segmento == 0).ToList();
			if (semSegmentoMes.Count != listaMesAtual.Count)
			{
				foreach (var mesAtual in listaMesAtual)
				{
					listaDataMesAtual.Add(Convert.ToDecimal(mesAtual.PercentualLucroBruto));
					graficoMesAtual.labels.Add(mesAtual.Descricao);
					result.ListaIdMesAtual.Add(mesAtual.Descricao);
				}
				graficoMesAtual.LabelsChave.Add("Lucro Bruto Segmentado");
				graficoMesAtual.Dataset.Add(listaDataMesAtual);
				var grafico = new FuncoesDashboard().MontaDadosGrafico(graficoMesAtual);
				result.LucroBrutoAtual.Grafico = grafico;
				result.LucroBrutoAtual.TipoGrafico = graficoMesAtual.TipoGrafico;
			}

			return result;
        }

		/// <summary>
		/// Groups rows exactly like ObterSegmentacao, but it keeps the totals unscaled and derives
		/// a profit margin instead of a share of sales.
		/// </summary>
		private List<VendasBalcaoLucroBrutoSegmentado> ObterLucroBrutoSegmentado(OperaSobreIntervaloMesModel operacao)
		{
			var resultSql = new List<SqlSegmento>();
			var Result = new List<VendasBalcaoLucroBrutoSegmentado>();

			#region Lista de segmentos comparaveis
			var sqlWhere = @"SELECT SEGMENTO as Segmento, DES_SEGMENTO as DesSegmento
								from FAT_SEGMENTO
								ORDER BY SEGMENTO";

			resultSql = DbContext.ObterLista<SqlSegmento>(sqlWhere);
			#endregion

			OperaSobreInvervaloMeses(operacao, resultado =>
			{
				#region Listagem dos Dados

				var Descsegmento = "";
				var Segmento = (int?)0;
				var valorTotal = (double)0;
				var LucroBruto = (double)0;
				foreach (var registro in resultado.Relatorio)
				{
					//verificando se a descrição do segmento é vazio
					if (!string.IsNullOrEmpty(registro.DescricaoSegmento))
					{
						Descsegmento = registro.DescricaoSegmento.Trim();
						Segmento = registro.Segmento;
					}
					else
					{
						Descsegmento = "NÃO SEGMENTADO";
					}

					if (registro.Segmento != Segmento)
					{
						Segmento = registro.Segmento;
						valorTotal = registro.ValorTotal;
						LucroBruto = registro.LucroBruto;
					}
					else
					{
						valorTotal = registro.ValorTotal;
						LucroBruto = registro.LucroBruto;
					}

					//verificando Segmento == null
					//caso for null o buscar descrição na consulta de segmentos existentes
					if (registro.Segmento == null)
					{
						if (resultSql.Any(x => x.DesSegmento.Trim() == Descsegmento))
						{
							var segmentoSql = resultSql.Find(x => x.DesSegmento.Trim() == Descsegmento);
							registro.Segmento = segmentoSql.Segmento;
							Segmento = registro.Segmento;
						}
						else
						{
							registro.DescricaoSegmento = "NÃO SEGMENTADO";
						}
					}
					//verificando se o registro da lista
					//Caso exista apenas agrega os valores
					//Caso não exista atribui os valores para o objeto
					if (Result.Any(x => x.Descricao == Descsegmento))
					{
						var retorno1 = Result.Find(x => x.Descricao == Descsegmento);
						retorno1.MediaBalcao += valorTotal;
						retorno1.LucroBruto += LucroBruto;
					}
					else
					{
						//preenchendo model para lista
						var retorno1 = new VendasBalcaoLucroBrutoSegmentado()
						{
							Descricao = Descsegmento,
							Segmento = Segmento,
							MediaBalcao = valorTotal,
							LucroBruto = LucroBruto
						};

						Result.Add(retorno1);
					}

				}
				#endregion
			});
			//calculando a Porcentagem de lucro bruto sobre o valor de cada segmento
			foreach (var registro in Result)
			{
				// Segments with zero or negative sales are skipped, which avoids dividing by zero,
				// so their margin keeps whatever value the entry was created with.
				if (registro.MediaBalcao > 0)
				{
					// Sales of 5,000 and profit of 1,250 give 25. A loss of 500 on the same sales
					// gives -10.
					registro.PercentualLucroBruto = Math.Round((registro.LucroBruto * 100) / registro.MediaBalcao);
				}
			}
			return Result;
		}
		#endregion

		#region ObterParticipacaoLucroBruto
		/// <summary>
		/// Returns two pie charts of each segment's participation value, read from
		/// PercentualLucroBruto of the entries produced by the overload that takes the period
		/// model.
		/// </summary>
		public GraficosLucroBruto ObterParticipacaoLucroBruto(FiltroConsultaGraficosModel filtro)
		{
			var filtroDoze = new FiltroRelatorioGraficosModel(filtro);
			var filtroMesAtual = new FiltroRelatorioGraficosModel(filtro, DateTime.Now);
			// Of each returned entry, only Segmento, Descricao and PercentualLucroBruto are read
			// below.
			var listaDozeMeses = ObterParticipacaoLucroBruto(new OperaSobreIntervaloMesModel()
			{
				Relatorio = ConsultaRelatoriosGraficos(filtroDoze, 'P'),
				DataInicial = filtroDoze.DataInicial,
				DataFinal = filtroDoze.DataFinal
			});
			var listaMesAtual = ObterParticipacaoLucroBruto(new OperaSobreIntervaloMesModel()
			{
				Relatorio = ConsultaRelatoriosGraficos(filtroMesAtual, 'P'),
				DataInicial = filtroMesAtual.DataInicial,
				DataFinal = filtroMesAtual.DataFinal
			});

			var result = new GraficosLucroBruto()
			{
				LucroBrutoDozeMeses = new EstruturaGrafico(),
				LucroBrutoAtual = new EstruturaGrafico(),
				ListaIdDozeMeses = new List<string>(),
				ListaIdMesAtual = new List<string>()
			};
			var listaDataDozeMeses = new List<decimal>();
			var listaDataMesAtual = new List<decimal>();
			var graficodozemeses = new DadosGraficoModel()
			{
				Dataset = new List<List<decimal>>(),
				labels = new List<string>(),
				TipoGrafico = "pie",
				LabelsChave = new List<string>()
			};
			// This uses the same gate as the other charts: nothing is drawn when every entry has
			// code 0 or the list is empty.
			var semSegmentoDoze = listaDozeMeses.Where(x => x.Segmento == 0).ToList();
			if (semSegmentoDoze.Count != listaDozeMeses.Count)
			{
				foreach (var dozemeses in listaDozeMeses)
				{
					listaDataDozeMeses.Add(Convert.ToDecimal(dozemeses.PercentualLucroBruto));
					graficodozemeses.labels.Add(dozemeses.Descricao);
					result.ListaIdDozeMeses.Add(dozemeses.Descricao);
				}
				graficodozemeses.LabelsChave.Add("Participação Lucro Bruto");
				graficodozemeses.Dataset.Add(listaDataDozeMeses);
				var grafico = new FuncoesDashboard().MontaDadosGrafico(graficodozemeses);
				result.LucroBrutoDozeMeses.Grafico = grafico;
				result.LucroBrutoDozeMeses.TipoGrafico = graficodozemeses.TipoGrafico;
			}

			var graficoMesAtual = new DadosGraficoModel()
			{
				Dataset = new List<List<decimal>>(),
				labels = new List<string>(),
				TipoGrafico = "pie",
				LabelsChave = new List<string>()
			};
			var semSegmentoMes = listaMesAtual.Where(x => x.Segmento == 0).ToList();
			if (semSegmentoMes.Count != listaMesAtual.Count)
			{
				foreach (var mesAtual in listaMesAtual)
				{
					listaDataMesAtual.Add(Convert.ToDecimal(mesAtual.PercentualLucroBruto));
					graficoMesAtual.labels.Add(mesAtual.Descricao);
					result.ListaIdMesAtual.Add(mesAtual.Descricao);
				}
				graficoMesAtual.LabelsChave.Add("Participação Lucro Bruto");
				graficoMesAtual.Dataset.Add(listaDataMesAtual);
				var grafico = new FuncoesDashboard().MontaDadosGrafico(graficoMesAtual);
				result.LucroBrutoAtual.Grafico = grafico;
				result.LucroBrutoAtual.TipoGrafico = graficoMesAtual.TipoGrafico;
			}

			return result;
		}
		#endregion
	}
}
