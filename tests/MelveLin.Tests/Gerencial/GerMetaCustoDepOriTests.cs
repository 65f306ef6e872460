using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MelveLin.Tests.Start;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace MelveLin.Tests.Gerencial
{
    /// <summary>
    /// The cost-target origin list, a GET whose filters come in the query string (no database server runs here).
    /// </summary>
    [Collection(nameof(Programa))]
    public class GerMetaCustoDepOriTests
    {
        private readonly HttpClient client;

        public GerMetaCustoDepOriTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ProgramStartTests.Token());
        }

        [Fact]
        public async Task The_list_GET_binds_its_filters_from_the_query_and_reaches_the_module()
        {
            var resposta = await client.GetAsync("/Gerencial/GerMetaCustoDepOri/Lista?Empresa=1&Revenda=1");

            Assert.NotEqual(HttpStatusCode.UnsupportedMediaType, resposta.StatusCode);
            Assert.Contains("127.0.0.1", await resposta.Content.ReadAsStringAsync()); // the missing database's error
        }
    }
}
