/*
 * Checks the store flow's week filter and the dashboard's fortnight presets by calling the
 * program's HTTP routes with a bearer token. Each test asks a route and compares the status and
 * text it gets back with dates worked out from the ISO week rules or from today's date.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// The week filter of the store flow and the dashboard's fortnight presets, through the program's routes.
    /// </summary>
    [Collection(nameof(MelveLin.Tests.Start.Programa))]
    public class PeriodosPesquisaTests
    {
        /// <summary>
        /// Every request this class sends goes through this client and carries the same bearer
        /// token.
        /// </summary>
        private readonly HttpClient client;

        public PeriodosPesquisaTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MelveLin.Tests.Start.ProgramStartTests.Token());
        }

        /// <summary>
        /// Returns the status together with the raw body, which is a JSON string, so the expected
        /// text keeps its quotes.
        /// </summary>
        private async Task<(HttpStatusCode, string)> Semana(int ano, int semana)
        {
            var resposta = await client.GetAsync($"/FluxoAtendimento/FluxoLoja/GetSemanaFiltro/{ano}/{semana}");
            return (resposta.StatusCode, await resposta.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task A_week_of_the_year_answers_its_Monday_to_Sunday()
        {
            // 1 January 2025 is a Wednesday, so ISO week 1 starts on Monday 30/12/2024 and week 10
            // starts 63 days later, on Monday 03/03/2025.
            Assert.Equal((HttpStatusCode.OK, "\"De 03/03/2025 a 09/03/2025\""), await Semana(2025, 10));
        }

        [Fact]
        public async Task The_last_week_is_the_one_of_28_December()
        {
            // 31/12/2025 lies in week 1 of 2026; 2025 has 52 ISO weeks and 2026 has 53.
            var (status, texto) = await Semana(2025, 53);
            Assert.Equal(HttpStatusCode.PreconditionFailed, status);
            // The 412 message holds the year's week count in brackets, 52 here.
            Assert.Contains("[52]", texto);
            // 1 January 2026 is a Thursday, which gives 2026 a week 53 that runs from Monday
            // 28/12/2026 to Sunday 03/01/2027.
            Assert.Equal((HttpStatusCode.OK, "\"De 28/12/2026 a 03/01/2027\""), await Semana(2026, 53));
        }

        [Fact]
        public async Task The_fortnight_presets_follow_todays_half_of_the_month()
        {
            var resposta = await client.GetAsync("/Geral/Dashboard/RetornarListaPeriodosPesquisa");
            // The presets are keyed by PesquisaFiltroDias, so the same key twice makes
            // ToDictionary throw.
            var datas = JArray.Parse(await resposta.Content.ReadAsStringAsync())
                .ToDictionary(p => (int)p["PesquisaFiltroDias"], p => ((DateTime)p["DataPesquisa"]).Date);

            var hoje = DateTime.Today;
            var inicioMes = new DateTime(hoje.Year, hoje.Month, 1);
            // On 10 March the current fortnight is 1 to 15 March and the previous one is 16 to 28
            // or 29 February; on 20 March they are 16 to 31 March and 1 to 15 March.
            var (inicio, fim, inicioAnterior, fimAnterior) = hoje.Day <= 15
                ? (inicioMes, inicioMes.AddDays(14), inicioMes.AddMonths(-1).AddDays(15), inicioMes.AddDays(-1))
                : (inicioMes.AddDays(15), inicioMes.AddMonths(1).AddDays(-1), inicioMes, inicioMes.AddDays(14));

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            // Keys 8 to 11 hold, in this order, the current fortnight's start and end and the
            // previous fortnight's start and end.
            Assert.Equal(new[] { inicio, fim, inicioAnterior, fimAnterior }, new[] { datas[8], datas[9], datas[10], datas[11] });
        }
    }
}
