/*
 * Posts a chart request to the hosted program with a bearer token from the start-up tests, in the
 * Programa collection so one host serves every such class. Both datasets carry key A, so the route
 * must merge them into one, adding point by point before formatting: [1,2] plus [3,4] gives [4,6].
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MelveLin.Tests.Start;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// The dashboard chart route, which merges the series that share a key before formatting them.
    /// </summary>
    [Collection(nameof(Programa))]
    public class DashboardTests
    {
        private readonly HttpClient client;

        public DashboardTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ProgramStartTests.Token());
        }

        [Fact]
        public async Task A_line_chart_sums_every_point_of_two_series_with_the_same_key()
        {
            // LabelsChave pairs with Dataset by index, so both series share key A.
            var corpo = new StringContent("{\"TipoGrafico\":\"line\",\"LabelsChave\":[\"A\",\"A\"],\"labels\":[\"jan\",\"fev\"],\"Dataset\":[[1,2],[3,4]]}",
                Encoding.UTF8, "application/json");

            var resposta = await client.PostAsync("/Geral/Dashboard/CriaGraficoDashboard", corpo);

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            var datasets = (JArray)JObject.Parse(await resposta.Content.ReadAsStringAsync())["datasets"];
            Assert.Single(datasets);
            Assert.Equal(new decimal[] { 4, 6 }, datasets[0]["data"].Select(v => (decimal)v));
        }
    }
}
