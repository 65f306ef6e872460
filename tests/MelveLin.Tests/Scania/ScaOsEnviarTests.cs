/*
 * Posts an event of type P or of type S to the OS send queue route on the started program. The
 * body names no request number, so validation must refuse it with 412 and the matching message.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace MelveLin.Tests.Scania
{
    /// <summary>The OS send queue route: what its validation asks of a part or labour event.</summary>
    [Collection(nameof(MelveLin.Tests.Start.Programa))]
    public class ScaOsEnviarTests
    {
        private readonly HttpClient client;

        /// <summary>
        /// The factory is the one shared by the Programa collection, so this class reuses the
        /// single started host. The token comes from ProgramStartTests.Token and lets the request
        /// pass authentication and reach validation.
        /// </summary>
        public ScaOsEnviarTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MelveLin.Tests.Start.ProgramStartTests.Token());
        }

        [Theory]
        [InlineData("P")]
        [InlineData("S")]
        public async Task A_part_or_labour_event_without_request_number_is_refused_by_validation(string evento)
        {
            var corpo = $"{{\"Empresa\":1,\"Revenda\":1,\"Contato\":10,\"NroOs\":5,\"Evento\":\"{evento}\",\"Acao\":1," +
                        "\"NroLancamento\":2,\"ItemEstoquePub\":\"123\",\"DesItemEstoque\":\"FILTRO\",\"Quantidade\":1}";

            var resposta = await client.PostAsync("/Fabrica/Scania/ScaOsEnviar/GravaFilaOSEnviar",
                new StringContent(corpo, Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.PreconditionFailed, resposta.StatusCode);
            Assert.Contains("Nro Solicitação deve ser informado", await resposta.Content.ReadAsStringAsync());
        }
    }
}
