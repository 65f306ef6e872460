/*
 * An authenticated HTTP client from the shared web application factory posts to one bonus route.
 * The test checks that the route resolves and that the response shows it reached the module behind
 * it.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MelveLin.Tests.Start;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>
    /// The bonus routes (Veiculos/VeiBonus).
    /// </summary>
    [Collection(nameof(Programa))]
    public class VeiBonusTests
    {
        private readonly HttpClient client;

        /// <summary>
        /// The factory comes from the Programa collection, so the tests share one host. Each client
        /// carries a bearer token from ProgramStartTests.Token.
        /// </summary>
        public VeiBonusTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ProgramStartTests.Token());
        }

        [Fact]
        public async Task The_grid_edition_list_answers_on_its_plain_name_and_reaches_its_module()
        {
            var resposta = await client.PostAsync("/Veiculos/VeiBonus/ObterListaGridBonusEdicao",
                new StringContent("{\"Empresa\":1,\"Bonus\":1}", Encoding.UTF8, "application/json"));

            // Any status except 404 shows the route is mapped under this plain name.
            Assert.NotEqual(HttpStatusCode.NotFound, resposta.StatusCode);
            Assert.Contains("127.0.0.1", await resposta.Content.ReadAsStringAsync());
        }
    }
}
