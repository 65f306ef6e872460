/*
 * Turns chart requests into chart-ready dataset objects and builds lists of dated search periods.
 * A request is routed by its chart type name to one of three builders, which pair each series with
 * a label and with colors taken from a fixed RGB palette, repeated as needed and rendered as
 * rgb(...) strings, with a darker variant for hover. The period lists come from reflection over
 * CalendarioPesquisa: each public method returning DateTime is invoked, its result is paired with
 * the enum value from its attribute, and that value's description forms the label, optionally
 * keeping only dates after a chosen period's date.
 */
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Attributes;
using System.Reflection;

namespace MelveLin.Utils.Geral
{   
    public class FuncoesDashboard
    {
        public DadosGraficoFormatado MontaDadosGrafico(DadosGraficoModel request)
        {
            return MontaDadosPorTipoGrafico(request);
        }

        public DadosGraficoFormatado MontaDadosPorTipoGrafico(DadosGraficoModel request)
        {
            // The name is lowercased, so matching ignores case; pairs of names share a builder,
            // and any other name throws BeltaroException.
            switch (request.TipoGrafico.ToLower())
            {
                case "horizontalbar":
                case "bar":
                    return FormataDataSetBarras(request);

                case "radar":
                case "line":
                    return FormataDataSetLinhas(request);

                case "doughnut":
                case "pie":
                    return FormataDataSetPizza(request);

                default:
                    throw new BeltaroException("O tipo de gráfico informado não existe no sistema.");
            }
        }

        private DadosGraficoFormatado FormataDataSetPizza(DadosGraficoModel request)
        {
            // The color count comes from the first dataset's size; with no datasets it is null,
            // falls back to zero and yields empty color lists and no datasets.
            int? qntdCores = request.Dataset.FirstOrDefault()?.Count;
            var backgroundCores = BuscaCoresDashboard(false, qntdCores ?? 0);
            var hoverCores = BuscaCoresDashboard(true, qntdCores ?? 0);

            List<PieDataSetModel> listaDatasets = new List<PieDataSetModel>();

            int contador = 0;
            foreach (var item in request.Dataset)
            {
                // Each dataset takes the first item.Count colors, one per slice, so GetRange needs
                // no dataset longer than the first, and LabelsChave needs an entry for every
                // dataset.
                PieDataSetModel dados = new PieDataSetModel()
                {
                    backgroundColor = backgroundCores.GetRange(0, item.Count),
                    hoverBackgroundColor = hoverCores.GetRange(0, item.Count),
                    label = request.LabelsChave[contador],
                    data = item
                };

                contador++;
                listaDatasets.Add(dados);
            }

            return new DadosGraficoFormatado()
            {
                datasets = listaDatasets,
                labels = request.labels
            };
        }

        private DadosGraficoFormatado FormataDataSetLinhas(DadosGraficoModel request)
        {
            // One color per series, counted from LabelsChave; the loop walks LabelsChave and reads
            // Dataset at the same index, so Dataset needs at least as many entries.
            var cores = BuscaCoresDashboard(false, request.LabelsChave.Count);

            List<LineDataSetModel> listaDatasets = new List<LineDataSetModel>();

            int contador = 0;
            foreach (var item in request.LabelsChave)
            {
                // A line uses one color for both border and area, and fill is copied from the
                // request.
                LineDataSetModel dados = new LineDataSetModel()
                {
                    borderColor = cores[contador],
                    backgroundColor = cores[contador],
                    fill = request.fill,
                    label = item,
                    data = request.Dataset[contador]
                };

                contador++;
                listaDatasets.Add(dados);
            }

            return new DadosGraficoFormatado()
            {
                datasets = listaDatasets,
                labels = request.labels
            };
        }

        private DadosGraficoFormatado FormataDataSetBarras(DadosGraficoModel request)
        {
            var cores = BuscaCoresDashboard(false, request.LabelsChave.Count);
            // Both lists come from the same palette positions, so coresHover[i] is the darker
            // shade of cores[i].
            var coresHover = BuscaCoresDashboard(true, request.LabelsChave.Count);

            List<BackgroundedDataSetModel> listaDatasets = new List<BackgroundedDataSetModel>();

            int contador = 0;
            foreach (var item in request.LabelsChave)
            {
                BackgroundedDataSetModel dados = new BackgroundedDataSetModel()
                {
                    backgroundColor = cores[contador],
                    hoverBackgroundColor = coresHover[contador],
                    label = item,
                    data = request.Dataset[contador]
                };

                contador++;
                listaDatasets.Add(dados);
            }

            return new DadosGraficoFormatado()
            {
                datasets = listaDatasets,
                labels = request.labels
            };
        }

        public List<string> BuscaCoresDashboard(bool isHover, int listSize = 0)
        {
            // The palette holds 30 colors; larger requests reuse it in full passes plus a partial
            // pass from its start, so 65 gives multiplicador 2 and sobra 5, for 60 + 5 = 65
            // strings.
            var coresRGB = BuscaValoresRGB();
            var coresBackground = new List<string>();
            int sizeCoresOriginal = coresRGB.Count;
            int multiplicador = 1;
            int sobra = 0;

            if (listSize > sizeCoresOriginal)
            {
                multiplicador = listSize / sizeCoresOriginal;
                sobra = listSize % sizeCoresOriginal;
            }

            // At exactly 30, multiplicador stays 1 and sobra 0, giving one full pass; below 30 the
            // else branch takes the first listSize colors, and zero or a negative size returns an
            // empty list.
            if (listSize >= sizeCoresOriginal)
            {
                for (int i = 0; i < multiplicador; i++)
                {
                    coresRGB.ForEach(cor =>
                    {
                        coresBackground.Add(MontaStringRGB(isHover, cor));
                    });
                }

                for (int i = 0; i < sobra; i++)
                {
                    coresBackground.Add(MontaStringRGB(isHover, coresRGB[i]));
                }
            }
            else        
            {
                for (int i = 0; i < listSize; i++)
                {
                    coresBackground.Add(MontaStringRGB(isHover, coresRGB[i]));
                }
            }
            return coresBackground;
        }

        public string MontaStringRGB(bool isHover, List<int> cor)
        {
            if (!isHover)
            {
                return MontaStringBackgroundRGB(cor);
            }
            else
            {
                return MontaStringHoverRGB(cor);
            }
        }

        public List<List<int>> BuscaValoresRGB()
        {
            // A new list is built on every call, so callers can change what they receive without
            // affecting later calls.
            return new List<List<int>>()
            {
                new List<int>() { 84, 13, 110 },
                new List<int>() { 238, 66, 102 },
                new List<int>() { 255, 210, 63 },
                new List<int>() { 59, 206, 172 },
                new List<int>() { 14, 173, 105 },
                new List<int>() { 203, 238, 243 },
                new List<int>() { 2, 128, 144 },
                new List<int>() { 166, 130, 255 },
                new List<int>() { 88, 135, 255 },
                new List<int>() { 85, 193, 255 },
                new List<int>() { 186, 123, 161 },
                new List<int>() { 194, 140, 174 },
                new List<int>() { 208, 171, 160 },
                new List<int>() { 222, 196, 161 },
                new List<int>() { 237, 207, 142 },
                new List<int>() { 193, 219, 179 },
                new List<int>() { 126, 188, 137 },
                new List<int>() { 171, 218, 225 },
                new List<int>() { 70, 55, 48 },
                new List<int>() { 31, 86, 115 },
                new List<int>() { 255, 231, 80 },
                new List<int>() { 255, 92, 85 },
                new List<int>() { 13, 9, 123 },
                new List<int>() { 6, 94, 203 },
                new List<int>() { 66, 215, 255 },
                new List<int>() { 255, 148, 137 },
                new List<int>() { 255, 187, 95 },
                new List<int>() { 0, 63, 133 },
                new List<int>() { 0, 117, 140 },
                new List<int>() { 0, 178, 150 },
            };
        }

        public string MontaStringBackgroundRGB(List<int> cor)
        {
            // Exactly three channels are required; any other count throws before indexing.
            if (cor.Count != 3)
            {
                throw new BeltaroException("A cor especificada não possui os três parâmetros necessários.");
            }

            var corRetorno = $"rgb({cor[0]}, {cor[1]}, {cor[2]})";
            return corRetorno;
        }

        public string MontaStringHoverRGB(List<int> cor)
        {
            if (cor.Count != 3)
            {
                throw new BeltaroException("A cor especificada não possui os três parâmetros necessários.");
            }

            // Hover darkens each channel by 40, clamped at zero, so {30, 100, 255} gives rgb(0,
            // 60, 215).
            int defaultHover = 40;
            var corR = (cor[0] - defaultHover < 0) ? 0 : cor[0] - defaultHover;
            var corG = (cor[1] - defaultHover < 0) ? 0 : cor[1] - defaultHover;
            var corB = (cor[2] - defaultHover < 0) ? 0 : cor[2] - defaultHover;

            var corRetorno = $"rgb({corR}, {corG}, {corB})";
            return corRetorno;
        }

        public List<PeriodoPesquisaModel> RetornarListaPeriodosPesquisa()
        {
            var listaPesquisa = new List<PeriodoPesquisaModel>();

            Type type = typeof(CalendarioPesquisa);
            CalendarioPesquisa calendario = new CalendarioPesquisa();

            // Filtering on DateTime return type keeps the calendar's period methods and drops
            // members inherited from object; the list follows GetMethods order.
            var functions = type.GetMethods().Where(p => p.ReturnType.Name == "DateTime").ToList();
            foreach (var item in functions)
            {
                DateTime data = DateTime.MinValue;
                // Each such method must carry PesquisaFiltroDiasAttribute, because the lookup
                // result is dereferenced without a check.
                PesquisaFiltroDiasEnum tipo = (item.GetCustomAttributes(typeof(PesquisaFiltroDiasAttribute), false).FirstOrDefault() as PesquisaFiltroDiasAttribute)!.Tipo;
                // The value goes through text and back, which drops fractions of a second; if
                // parsing fails data stays at DateTime.MinValue.
                DateTime.TryParse(item.Invoke(calendario, null)?.ToString(), out data);
                // Descricao joins the short date and the enum's description, and the enum is
                // stored as its int value.
                listaPesquisa.Add(new PeriodoPesquisaModel()
                {
                    DataPesquisa = data,
                    Descricao = $"{data.ToShortDateString()} - {tipo.ObterDescricao()}",
                    PesquisaFiltroDias = (int)tipo
                });
            }

            return listaPesquisa;
        }

        public List<PeriodoPesquisaModel> RetornarPeriodosDisponiveis(PesquisaFiltroDiasEnum pesquisaFiltro)
        {
            var listaPesquisa = new List<PeriodoPesquisaModel>();

            Type type = typeof(CalendarioPesquisa);
            CalendarioPesquisa calendario = new CalendarioPesquisa();

            System.Reflection.MethodInfo[] functions = type.GetMethods();
            // The reference date is the one computed for the chosen filter, looked up again
            // through reflection.
            var dataInicial = RetornarDataFiltroPesquisa(pesquisaFiltro);
            var metodosDate = functions.Where(p => p.ReturnType.Name == "DateTime").ToList();
            foreach (var item in metodosDate)
            {
                var dataInvocada = item.Invoke(calendario, null);
                DateTime data = DateTime.MinValue;
                DateTime.TryParse(dataInvocada.ToString(), out data);
                // Only the day is compared and it must be strictly later, so the chosen period and
                // any date on the same day are left out; with InicioMesAtual only dates after this
                // month's 1st pass.
                if (data.Date > dataInicial.Date)
                {
                    PesquisaFiltroDiasEnum tipo = (item.GetCustomAttributes(typeof(PesquisaFiltroDiasAttribute), false).FirstOrDefault() as PesquisaFiltroDiasAttribute)!.Tipo;

                    listaPesquisa.Add(new PeriodoPesquisaModel()
                    {
                        DataPesquisa = data,
                        Descricao = $"{data.ToShortDateString()} - {tipo.ObterDescricao()}",
                        PesquisaFiltroDias = (int)tipo
                    });
                }
            }

            return listaPesquisa;
        }

        private DateTime RetornarDataFiltroPesquisa(PesquisaFiltroDiasEnum pesquisaFiltro)
        {
            // Stays MinValue when no method carries the requested filter, so every later parsed
            // date passes the caller's comparison.
            DateTime dataFiltro = DateTime.MinValue;
            Type type = typeof(CalendarioPesquisa);
            CalendarioPesquisa calendario = new CalendarioPesquisa();
            System.Reflection.MethodInfo[] functions = type.GetMethods();
            foreach (var item in functions)
            {
                if (item.ReturnType.Name == "DateTime")
                {
                    PesquisaFiltroDiasEnum tipo = (item.GetCustomAttributes(typeof(PesquisaFiltroDiasAttribute), false).FirstOrDefault() as PesquisaFiltroDiasAttribute)!.Tipo;
                    // The scan does not stop at a match, so if two methods carried the same filter
                    // the last one found would set the date.
                    if (tipo == pesquisaFiltro)
                    {
                        DateTime.TryParse(item.Invoke(calendario, null)?.ToString(), out dataFiltro);
                    }
                }
            }
            return dataFiltro;
        }
    }
}
