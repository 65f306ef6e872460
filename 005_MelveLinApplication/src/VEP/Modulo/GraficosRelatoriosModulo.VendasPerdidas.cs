/*
 * Builds the lost-sales and gross-profit figures that the dashboard turns into pie charts and a
 * monthly table. Each private aggregator hands a month-by-month helper a callback, and that
 * callback adds each row into a list keyed by description, so totals build up across every month
 * in the range. After that loop, the totals are divided by 1000 and rounded, and the lost-sale
 * lists also get each entry's share of the rounded total. Rows whose brand is "VW" are grouped by
 * a numeric reason code mapped to fixed text, and rows of other brands are grouped by their
 * DescMotivo text. The public methods put one aggregated list into a single-series
 * DadosGraficoModel for FuncoesDashboard.MontaDadosGrafico, going from reasons down to departments
 * and then to sellers.
 */
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Results.VEP;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MelveLin.DTO.Models;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Results.Mobile;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;

namespace MelveLin.Application.VEP.Modulo
{
    public partial class GraficosRelatoriosModulo : BaseModulo
    {
        #region < Métodos >

        #region < Métodos Auxiliares >

        #region < Gráficos >

        #region < Participação Lucro Bruto >

        /// <summary>
        /// Sums LucroBruto per segment description over every month that OperaSobreInvervaloMeses
        /// visits. It uses the FAT_SEGMENTO catalogue to give a segment code to rows that arrive
        /// without one.
        /// </summary>
        private List<VendasBalcaoParticipacaoLucroBruto> ObterParticipacaoLucroBruto(OperaSobreIntervaloMesModel operacao) {
            List<SqlSegmento> resultSql = new List<SqlSegmento>();
            List<VendasBalcaoParticipacaoLucroBruto> Result = new List<VendasBalcaoParticipacaoLucroBruto>();
            // The catalogue is read once, before the month loop, and is only used to look up a
            // code from a trimmed description.
            string sql = $@"SELECT SEGMENTO as Segmento, DES_SEGMENTO as DesSegmento
								from FAT_SEGMENTO
								ORDER BY SEGMENTO";
            resultSql = DbContext.ObterLista<SqlSegmento>(sql);
            // Result lives outside the callback, so buckets keep growing from month to month,
            // while Descsegmento, segmento and lucroBrutoSegmento start again for each month.
            this.OperaSobreInvervaloMeses(operacao, resultado => {
                string Descsegmento = "";
                int? segmento = 0;
                double lucroBrutoSegmento = 0;
                foreach (var data in resultado.Relatorio) {
                    // A row with an empty description falls into the "NÃO SEGMENTADO" bucket, and
                    // at this point segmento still holds the previous row's code.
                    if (!string.IsNullOrEmpty(data.DescricaoSegmento)) {
                        Descsegmento = data.DescricaoSegmento.Trim();
                        segmento = data.Segmento;
                    } else {
                        Descsegmento = "NÃO SEGMENTADO";
                    }

                    // Both branches take the row's own LucroBruto, and the first branch also
                    // copies the code, so after this step segmento equals data.Segmento.
                    if (data.Segmento != segmento) {
                        segmento = data.Segmento;
                        lucroBrutoSegmento = data.LucroBruto;
                    } else {
                        lucroBrutoSegmento = data.LucroBruto;
                    }

                    // For a row without a code, a catalogue entry whose trimmed description
                    // matches gives its code to both the row and segmento. With no match, only the
                    // row's DescricaoSegmento is renamed, and the bucket key Descsegmento keeps
                    // the trimmed original text.
                    if (!data.Segmento.HasValue) {
                        if (resultSql.Any(x => x.DesSegmento.Trim() == Descsegmento)) {
                            var segmentoSql = resultSql.Find((x => x.DesSegmento.Trim() == Descsegmento));
                            data.Segmento = segmentoSql.Segmento;
                            segmento = data.Segmento;
                        } else {
                            data.DescricaoSegmento = "NÃO SEGMENTADO";
                        }
                    }

                    // Buckets are matched by description text alone, so a bucket's Segmento is the
                    // code from the first row that created it, and later rows only add their
                    // LucroBruto.
                    if (Result.Any(x => x.Descricao == Descsegmento)) {
                        Result.Find(x => x.Descricao == Descsegmento).LucroBruto += (lucroBrutoSegmento);
                    } else {
                        var listResult = new VendasBalcaoParticipacaoLucroBruto() {
                            Descricao = Descsegmento,
                            Segmento = segmento,
                            LucroBruto = lucroBrutoSegmento
                        };
                        Result.Add(listResult);
                    }
                }
            });

            // PercentualLucroBruto holds the bucket total in thousands. For example, 12,600
            // becomes 12.6 and rounds to 13. Math.Round sends midpoints to the even number, so
            // 2,500 gives 2.
            foreach (VendasBalcaoParticipacaoLucroBruto data in Result) {
                data.PercentualLucroBruto = Math.Round((data.LucroBruto / 1000));
            }
            return Result;
        }
        #endregion

        #region < Vendas Perdidas >

        #region < Métodos Consulta >
        /// <summary>
        /// Produces two pie charts of lost sales by reason. One uses the range built from the
        /// filter alone, and the other uses the filter plus the current moment. Each range is
        /// queried through BuscaVendasPerdidas and aggregated by the private
        /// ObterVendasPerdidasUltimosMeses before its chart is assembled.
        /// </summary>
        public GraficoVendasPerdidas ObterVendasPerdidasUltimosMeses(FiltroConsultaGraficosModel filtro)
        {
            FiltroRelatorioGraficosModel filtroVendasPerdidas = new FiltroRelatorioGraficosModel(filtro);
            // DateTime.Now is read once here and handed to the filter constructor, which sets the
            // DataInicial and DataFinal used for the second chart.
            FiltroRelatorioGraficosModel filtroVendasPerdidasMesAtual = new FiltroRelatorioGraficosModel(filtro, DateTime.Now);
            List<VendasPerdidasGrafico> vendasPerdidasDozeMeses = this.ObterVendasPerdidasUltimosMeses(new OperaSobreIntervaloMesVendasPerdidasGrafico
            {
                Relatorio = this.BuscaVendasPerdidas(filtroVendasPerdidas),
                DataInicial = filtroVendasPerdidas.DataInicial,
                DataFinal = filtroVendasPerdidas.DataFinal
            });
            List<VendasPerdidasGrafico> vendasPerdidasMesAtual = this.ObterVendasPerdidasUltimosMeses(new OperaSobreIntervaloMesVendasPerdidasGrafico
            {
                Relatorio = this.BuscaVendasPerdidas(filtroVendasPerdidasMesAtual),
                DataInicial = filtroVendasPerdidasMesAtual.DataInicial,
                DataFinal = filtroVendasPerdidasMesAtual.DataFinal
            });
            // Every structure and list starts out non-null, so callers get empty collections
            // rather than null when a chart is skipped below.
            GraficoVendasPerdidas vendaPerdidas = new GraficoVendasPerdidas()
            {
                VendasPerdidasDozeMeses = new EstruturaGrafico(),
                VendasPerdidasMesAtual = new EstruturaGrafico(),
                ListaIdPizzaDozeMeses = new List<string>(),
                ListaIdPizzaMesAtual = new List<string>(),
                ListaValorPerda = new List<double>(),
                ListaValorFaturado = new List<double>()
            };
            List<Decimal> dataSetGraficoDozeMeses = new List<Decimal>();
            List<Decimal> dataSetGraficoMesAtual = new List<Decimal>();
            DadosGraficoModel inputGraficoDoxeMeses = new DadosGraficoModel()
            {
                Dataset = new List<List<Decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "pie",
                LabelsChave = new List<string>()
            };
            // The chart is built only when at least one entry has an Identificacao other than 0,
            // and a null code counts as other than 0. With no entries, or only code-0 entries, the
            // counts are equal and Grafico and TipoGrafico stay unset.
            if (vendasPerdidasDozeMeses.Where(x => x.Identificacao == 0).ToList().Count != vendasPerdidasDozeMeses.Count)
            {
                foreach (VendasPerdidasGrafico vendaPerdida in vendasPerdidasDozeMeses)
                {
                    // ValorPerda is already in thousands from the aggregator. Labels and
                    // ListaIdPizzaDozeMeses are filled in the same order as the dataset, so index
                    // i names the same reason in all three.
                    dataSetGraficoDozeMeses.Add((Decimal)vendaPerdida.ValorPerda);
                    inputGraficoDoxeMeses.labels.Add(vendaPerdida.DescricaoIdentificacao);
                    vendaPerdidas.ListaIdPizzaDozeMeses.Add(vendaPerdida.DescricaoIdentificacao);
                }
                inputGraficoDoxeMeses.LabelsChave.Add("Gráfico doze meses");
                inputGraficoDoxeMeses.Dataset.Add(dataSetGraficoDozeMeses);
                // The dataset holds exactly one series, whose key in LabelsChave is the fixed text
                // added just above.
                DadosGraficoFormatado grafico = new FuncoesDashboard().MontaDadosGrafico(inputGraficoDoxeMeses);
                vendaPerdidas.VendasPerdidasDozeMeses.Grafico = grafico;
                vendaPerdidas.VendasPerdidasDozeMeses.TipoGrafico = "pie";
            }

            DadosGraficoModel inputGraficoMesAtual = new DadosGraficoModel() {
                Dataset = new List<List<Decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "pie",
                LabelsChave = new List<string>()
            };

            // This is the same test as for the first chart, applied to the list for the second
            // range, with the same effect when it fails.
            if (vendasPerdidasMesAtual.Where(x => x.Identificacao == 0).ToList().Count != vendasPerdidasMesAtual.Count)
            {
                foreach (VendasPerdidasGrafico vendaPerdida in vendasPerdidasMesAtual)
                {
                    dataSetGraficoMesAtual.Add((Decimal)vendaPerdida.ValorPerda);
                    inputGraficoMesAtual.labels.Add(vendaPerdida.DescricaoIdentificacao);
                    vendaPerdidas.ListaIdPizzaMesAtual.Add(vendaPerdida.DescricaoIdentificacao);
                }
                inputGraficoMesAtual.LabelsChave.Add("Gráfico mês atual");
                inputGraficoMesAtual.Dataset.Add(dataSetGraficoMesAtual);
                DadosGraficoFormatado grafico = new FuncoesDashboard().MontaDadosGrafico(inputGraficoMesAtual);
                vendaPerdidas.VendasPerdidasMesAtual.Grafico = grafico;
                vendaPerdidas.VendasPerdidasMesAtual.TipoGrafico = "pie";
            }
            return vendaPerdidas;
        }

        /// <summary>
        /// Builds the monthly table comparing lost sales with invoiced sales over the filter's
        /// range. It queries both sources once for the whole range, then lets the private overload
        /// split them by month.
        /// </summary>
        public VendasPerdidasTabela ObterVendasPerdidasTabela(FiltroConsultaGraficosModel filtro)
        {
            FiltroRelatorioGraficosModel filtroVendasPerdidas = new FiltroRelatorioGraficosModel(filtro);
            // RelatorioFaturado supplies the ValorTotal figures and Relatorio the ValorPerda rows,
            // and both share the same DataInicial and DataFinal.
            OperaSobreIntervaloMesVendasPerdidasTabela model = new OperaSobreIntervaloMesVendasPerdidasTabela
            {
                RelatorioFaturado = this.ConsultaRelatoriosGraficos(filtroVendasPerdidas, 'P'),
                Relatorio = this.BuscaVendasPerdidas(filtroVendasPerdidas),
                DataInicial = filtroVendasPerdidas.DataInicial,
                DataFinal = filtroVendasPerdidas.DataFinal
            };
            return this.ObterVendasPerdidasTabela(model);
        }

        /// <summary>
        /// Walks the range month by month, storing one VendasPerdidasMensalModel per month along
        /// with a total of lost sales and an average of the monthly ratios.
        /// </summary>
        private VendasPerdidasTabela ObterVendasPerdidasTabela(OperaSobreIntervaloMesVendasPerdidasTabela operacao)
        {
            VendasPerdidasTabela result = new VendasPerdidasTabela();
            // These variables sit outside the callback: faturado, vendaPerdida and faturadoMensal
            // are overwritten every month, while the totals and count build up.
            double faturado = 0;
            double vendaPerdida = 0;
            double totalVendaPerdidas = 0;
            double totalFaturado = 0;
            double faturadoMensal = 0;
            int count = 0;
            this.OperaSobreIntervaloMesesVendasPerdidasTabela(operacao, resultado =>
            {
                // Both monthly sums are divided by 1000 and rounded before the ratio below uses
                // them, so that ratio works on whole thousands.
                faturado = Math.Round(resultado.RelatorioFaturado.Sum(x => x.ValorTotal) / 1000);
                vendaPerdida = Math.Round(resultado.Relatorio.Sum(x => x.ValorPerda) / 1000);
                // The ratio is computed only when the invoiced value is non-zero. Otherwise the
                // month's figure is forced to 0.
                if (!faturado.IsEqual(0))
                {
                    // For example, invoiced 1,200 becomes 1 and lost 15,000 becomes 15. Then 15 *
                    // 100 / 1 = 1500, divided by 1000 is 1.5, which rounds to 2.
                    faturadoMensal = Math.Round((vendaPerdida * 100 / faturado) / 1000);
                }
                else
                {
                    faturadoMensal = 0;
                }
                // TotalVendaPerdida adds up the rounded monthly values, while totalFaturado adds
                // up the monthly ratios so they can be averaged afterwards.
                totalVendaPerdidas += vendaPerdida;
                totalFaturado += faturadoMensal;
                result.VendasPerdidas.Add(new VendasPerdidasMensalModel()
                {
                    Periodo = resultado.Periodo,
                    MesAno = resultado.Periodo.MesAno,
                    VendaPerdida = vendaPerdida,
                    Faturado = faturadoMensal
                });
                count++;
            });
            result.TotalVendaPerdida = totalVendaPerdidas;
            // When the helper visits no month, the average is set to 0 so the division by count is
            // never reached.
            if (count > 0)
            {
                result.TotalFaturado = (totalFaturado / count);
            }
            else
            {
                result.TotalFaturado = 0;
            }
            return result;
        }

        /// <summary>
        /// Sums lost sales per reason over every month of the range, then scales the totals to
        /// thousands and works out each reason's fraction of the rounded total.
        /// </summary>
        private List<VendasPerdidasGrafico> ObterVendasPerdidasUltimosMeses(OperaSobreIntervaloMesVendasPerdidasGrafico operacao)
        {
            List<VendasPerdidasGrafico> result = new List<VendasPerdidasGrafico>();
            double valorTotalUltimosMesesGrafico = 0;
            
            this.OperaSobreIntervaloMesesVendasPerdidasGrafico(operacao, resultado =>
            {
                // These locals reset at the start of each month but carry over from one row to the
                // next within a month.
                string motivo = "";
                int? identificacao = 0;
                string desMotivo = "";
                double valorPerda = 0;
                foreach (var data in resultado.Relatorio)
                {
                    // The brand returned for the row's Empresa and Revenda decides whether it is
                    // grouped by numeric code ("VW") or by its DescMotivo text.
                    string marca = GerMarcaModulo.ObterMarca(data.Empresa, data.Revenda);
                    if (marca == "VW") {
                        if (data.Identificacao != null) {
                            // Codes 1 to 8 map to fixed reason texts. These texts, in upper case,
                            // are the ones the department drill-down maps back to codes.
                            switch (data.Identificacao) {
                                case 1:
                                    motivo = "Simples Cotação";
                                    break;
                                case 2:
                                    motivo = "Preço";
                                    break;
                                case 3:
                                    motivo = "Prazo de Entrega";
                                    break;
                                case 4:
                                    motivo = "Parcelamento";
                                    break;
                                case 5:
                                    motivo = "Prazo de Pagamento";
                                    break;
                                case 6:
                                    motivo = "Forma de Pagamento";
                                    break;
                                case 7:
                                    motivo = "Indisponibilidade de Estoque";
                                    break;
                                case 8:
                                    motivo = "Limite de Crédito";
                                    break;
                            }
                            identificacao = data.Identificacao;
                        } else {
                            motivo = "Outros";
                        }

                        // Both branches take the row's ValorPerda, and identificacao ends up equal
                        // to data.Identificacao. This matters for "Outros" rows, where the earlier
                        // branch left it unchanged.
                        if (data.Identificacao != identificacao) {
                            identificacao = data.Identificacao;
                            valorPerda = data.ValorPerda;
                        } else {
                            valorPerda = data.ValorPerda;
                        }

                        // An existing entry is detected by its text but updated by looking up its
                        // code. An "Outros" row has a null identificacao, so its Find matches the
                        // entry created with a null code.
                        if (result.Any(x => x.DescricaoIdentificacao == motivo)) {
                            result.Find(x => x.Identificacao == identificacao).ValorPerda += valorPerda;
                        } else {
                            var sqlResult = new VendasPerdidasGrafico() {
                                Identificacao = identificacao,
                                DescricaoIdentificacao = motivo,
                                ValorPerda = valorPerda
                            };
                            result.Add(sqlResult);
                        }
                    } else {
                        // Rows of other brands group by their DescMotivo text, which is also
                        // copied into DescricaoIdentificacao so chart labels work for both
                        // groupings. Identificacao is not set for these rows.
                        if (data.DescMotivo != desMotivo) {
                            desMotivo = data.DescMotivo;
                            valorPerda = data.ValorPerda;
                        } else {
                            valorPerda = data.ValorPerda;
                        }

                        if (result.Any(x => x.DesMotivo == desMotivo)) {
                            result.Find(x => x.DesMotivo == desMotivo).ValorPerda += valorPerda;
                        } else {
                            var sqlResult = new VendasPerdidasGrafico() {
                                DesMotivo = desMotivo,
                                DescricaoIdentificacao = desMotivo,
                                ValorPerda = valorPerda
                            };
                            result.Add(sqlResult);
                        }
                    }
                }
            });
            // For example, totals of 1,500 and 3,400 round to 2 and 3, giving a grand total of 5.
            foreach (VendasPerdidasGrafico vendasPerdidas in result)
            {
                vendasPerdidas.ValorPerda = Math.Round((vendasPerdidas.ValorPerda / 1000));
                valorTotalUltimosMesesGrafico += vendasPerdidas.ValorPerda;
            }
            foreach (VendasPerdidasGrafico vendasPerdidas in result)
            {
                // Continuing the example, the shares are 2/5 = 0.4 and 3/5 = 0.6, so each share is
                // a fraction of 1. When every rounded value is 0, double division of 0 by 0 yields
                // NaN.
                vendasPerdidas.PercentualVendasPerdidas = vendasPerdidas.ValorPerda / valorTotalUltimosMesesGrafico;
            }
            return result;
        }

        #endregion
        #endregion

        #region < Vendas Perdidas Detalhes>

        #region < Métodos Públicos >
        /// <summary>
        /// Turns the department totals for one reason into a single-series pie chart labelled by
        /// department name, and uses descMotivo as the series key.
        /// </summary>
        public GraficoVendasPerdidasDetalhes ObterDetalhesVendasPerdidasGraficoMotivo(FiltroConsultaGraficosModel filtro, string descMotivo)
        {
            List<DetalhesVendasPerdidasMergulhoUm> listVendasPerdidasUm = this.ObterDetalhesVendasPerdidasGraficoUm(filtro, descMotivo);
            GraficoVendasPerdidasDetalhes detalhesVendasPerdidasUm = new GraficoVendasPerdidasDetalhes()
            {
                VendasPerdidas = new EstruturaGrafico(),
                ListaIdPizza = new List<string>()
            };
            List<Decimal> dataSetVendasPerdidas = new List<Decimal>();

            DadosGraficoModel inputVendasPerdidas = new DadosGraficoModel()
            {
                Dataset = new List<List<Decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "pie",
                LabelsChave = new List<string>()
            };
            // An empty department list leaves VendasPerdidas.Grafico and TipoGrafico unset, while
            // ListaIdPizza is returned empty.
            if (listVendasPerdidasUm.Count != 0)
            {
                foreach (DetalhesVendasPerdidasMergulhoUm vendaPerdida in listVendasPerdidasUm)
                {
                    dataSetVendasPerdidas.Add((Decimal)vendaPerdida.Total);
                    inputVendasPerdidas.labels.Add(vendaPerdida.NomeDepartamento);
                    detalhesVendasPerdidasUm.ListaIdPizza.Add(vendaPerdida.NomeDepartamento);
                }
                inputVendasPerdidas.LabelsChave.Add(descMotivo);
                inputVendasPerdidas.Dataset.Add(dataSetVendasPerdidas);
                DadosGraficoFormatado grafico = new FuncoesDashboard().MontaDadosGrafico(inputVendasPerdidas);
                detalhesVendasPerdidasUm.VendasPerdidas.Grafico = grafico;
                detalhesVendasPerdidasUm.VendasPerdidas.TipoGrafico = "pie";
            }
            return detalhesVendasPerdidasUm;
        }

        /// <summary>
        /// Totals lost sales per department for a single reason text, using the same brand split as
        /// the reason chart. "VW" rows are matched through the reason's code and other rows through
        /// their DescMotivo text.
        /// </summary>
        private List<DetalhesVendasPerdidasMergulhoUm> ObterDetalhesVendasPerdidasGraficoUm(FiltroConsultaGraficosModel filtro, string descMotivo)
        {
            List<DetalhesVendasPerdidasMergulhoUm> listVendasPerdas = new List<DetalhesVendasPerdidasMergulhoUm>();
            FiltroRelatorioGraficosModel filtroVendasPerdidas = new FiltroRelatorioGraficosModel(filtro);
            int? motivo = 0;
            double valorPerda = 0;
            double valorSumarizadoVendasPerdidasGraficoUm = 0;
            string nomeDepartamento = "";
            // The text is converted to upper case once here, so the cases below expect the
            // upper-case forms of the reason chart's labels.
            string descMotivoMaiusculo = descMotivo.ToUpper();
            foreach (var data in BuscaVendasPerdidas(filtroVendasPerdidas)) {
                string marca = GerMarcaModulo.ObterMarca(data.Empresa, data.Revenda);
                // The empty-description check runs inside the row loop. If BuscaVendasPerdidas
                // returns no rows, no exception is raised and an empty list is returned.
                if (!string.IsNullOrEmpty(descMotivoMaiusculo)) {
                    // Because the text is the same for every row, the switch always picks the same
                    // code. Unknown text falls to default and leaves motivo at its initial 0.
                    switch (descMotivoMaiusculo) {
                        case "OUTROS":
                            motivo = null;
                            break;
                        case "SIMPLES COTAÇÃO":
                            motivo = 1;
                            break;
                        case "PREÇO":
                            motivo = 2;
                            break;
                        case "PRAZO DE ENTREGA":
                            motivo = 3;
                            break;
                        case "PARCELAMENTO":
                            motivo = 4;
                            break;
                        case "PRAZO DE PAGAMENTO":
                            motivo = 5;
                            break;
                        case "FORMA DE PAGAMENTO":
                            motivo = 6;
                            break;
                        case "INDISPONIBILIDADE DE ESTOQUE":
                            motivo = 7;
                            break;
                        case "LIMITE DE CRÉDITO":
                            motivo = 8;
                            break;
                        default:

                            break;
                    }
                } else {
                    throw new BeltaroException("Preencha o campo descrição.", "", null, CodigoStatusWarning);
                }
                if (marca == "VW") {
                    // Comparing int? values treats null == null as true, so "OUTROS" matches
                    // exactly the rows without a code.
                    if (data.Identificacao == motivo) {
                        nomeDepartamento = data.NomeDepartamento;
                        valorPerda = data.ValorPerda;
                        if (listVendasPerdas.Any(x => x.NomeDepartamento == nomeDepartamento)) {
                            listVendasPerdas.Find(x => x.NomeDepartamento == nomeDepartamento).Total += valorPerda;
                        } else {
                            var vendaPerdida = new DetalhesVendasPerdidasMergulhoUm() {
                                NomeDepartamento = nomeDepartamento,
                                Total = valorPerda
                            };
                            listVendasPerdas.Add(vendaPerdida);
                        }
                    }
                } else if (marca != "VW") {
                    // The comparison is exact and case-sensitive against the upper-cased input, so
                    // only a DescMotivo stored in upper case can match.
                    if (data.DescMotivo == descMotivoMaiusculo) {
                        nomeDepartamento = data.NomeDepartamento;
                        valorPerda = data.ValorPerda;
                        if (listVendasPerdas.Any(x => x.NomeDepartamento == nomeDepartamento)) {
                            listVendasPerdas.Find(x => x.NomeDepartamento == nomeDepartamento).Total += valorPerda;
                        } else {
                            var vendaPerdida = new DetalhesVendasPerdidasMergulhoUm() {
                                NomeDepartamento = nomeDepartamento,
                                Total = valorPerda
                            };
                            listVendasPerdas.Add(vendaPerdida);
                        }
                    }
                }
            }

            // Totals are rounded to thousands before summing, and each share is the rounded total
            // divided by that sum, as in the reason chart. A sum of 0 gives NaN shares.
            foreach (DetalhesVendasPerdidasMergulhoUm vendaPerdida in listVendasPerdas)
            {
                vendaPerdida.Total = Math.Round(vendaPerdida.Total / 1000);
                valorSumarizadoVendasPerdidasGraficoUm += vendaPerdida.Total;
            }
            foreach (DetalhesVendasPerdidasMergulhoUm vendaPerdida in listVendasPerdas)
            {
                vendaPerdida.PercentualVendasPerdidas = vendaPerdida.Total / valorSumarizadoVendasPerdidasGraficoUm;
            }
            return listVendasPerdas;
        }

        /// <summary>
        /// Second drill-down level: takes the seller totals that
        /// ObterDetalhesVendasPerdidasGraficoDois returns for one reason and department. It builds
        /// a single-series pie chart labelled by seller name, keyed by descDepartamento.
        /// </summary>
        public GraficoVendasPerdidasDetalhes ObterDetalhesVendasPerdidasGraficoDepartamento(FiltroConsultaGraficosModel filtro, string descMotivo, string descDepartamento)
        {
            List<DetalhesVendasPerdidasMergulhoDois> vendasPerdidasDois = this.ObterDetalhesVendasPerdidasGraficoDois(filtro, descMotivo, descDepartamento);
            GraficoVendasPerdidasDetalhes detalhesVendasPerdidasDois = new GraficoVendasPerdidasDetalhes()
            {
                VendasPerdidas = new EstruturaGrafico(),
                ListaIdPizza = new List<string>()
            };
            List<Decimal> dataSetVendasPerdidas = new List<Decimal>();

            DadosGraficoModel inputVendasPerdidas = new DadosGraficoModel()
            {
                Dataset = new List<List<Decimal>>(),
                labels = new List<string>(),
                TipoGrafico = "pie",
                LabelsChave = new List<string>()
            };
            // With no sellers, the chart stays unset and ListaIdPizza is returned empty.
            if (vendasPerdidasDois.Count != 0)
            {
                foreach (DetalhesVendasPerdidasMergulhoDois vendaPerdida in vendasPerdidasDois)
                {
                    // The values, labels and ListaIdPizza are appended in the same order, so
                    // position i refers to the same seller in each.
                    dataSetVendasPerdidas.Add((Decimal)vendaPerdida.Total);
                    inputVendasPerdidas.labels.Add(vendaPerdida.NomeVendedor);
                    detalhesVendasPerdidasDois.ListaIdPizza.Add(vendaPerdida.NomeVendedor);
                }
                inputVendasPerdidas.LabelsChave.Add(descDepartamento);
                inputVendasPerdidas.Dataset.Add(dataSetVendasPerdidas);
                DadosGraficoFormatado grafico = new FuncoesDashboard().MontaDadosGrafico(inputVendasPerdidas);
                detalhesVendasPerdidasDois.VendasPerdidas.Grafico = grafico;
                detalhesVendasPerdidasDois.VendasPerdidas.TipoGrafico = "pie";
            }
            return detalhesVendasPerdidasDois;
        }
        #endregion
        #endregion

        #endregion
        #endregion
        #endregion
    }
}
