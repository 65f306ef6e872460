/*
 * Starts the web application through a WebApplicationFactory that the Programa collection shares,
 * then sends an authenticated GET to the tax-code description route. No database server is
 * available, so the module fails. The endpoint must then answer 400 with a JSON array of user
 * messages and leave out exception details such as a stack trace.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MelveLin.Tests.Start;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelveLin.Tests.Faturamento
{
    /// <summary>
    /// The tax-code description lookup when its module fails (no database server runs here).
    /// </summary>
    [Collection(nameof(Programa))]
    public class FatRefCodigoFiscalTests
    {
        private readonly HttpClient client;

        public FatRefCodigoFiscalTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            // Each client gets a bearer token from ProgramStartTests.Token. This lets the request
            // pass authentication and reach the failing module, instead of stopping at 401.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ProgramStartTests.Token());
        }

        [Fact]
        public async Task A_failing_description_lookup_answers_the_user_messages_not_the_exception()
        {
            var resposta = await client.GetAsync("/Faturamento/Cadastros/FatRefCodigoFiscal/SelRegistroCodigoTributacaoDes/1/1");
            var corpo = await resposta.Content.ReadAsStringAsync();

            Assert.Equal(HttpStatusCode.BadRequest, resposta.StatusCode);
            Assert.IsType<JArray>(JToken.Parse(corpo));
            Assert.DoesNotContain("StackTrace", corpo);
        }
    }
}
