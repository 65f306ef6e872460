/*
 * Calls two of the program's routes with a bearer token while no database server is running. The
 * first test sends an empty object to a route that takes GerRevendaModulo and reads the error text
 * it gets back. The second asks for the test drive report with no filters and expects a PDF.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MelveLin.Tests.Start;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// GerRevendaModulo as an action's argument and the Images the reports print, through the program's routes
    /// (no database server runs here).
    /// </summary>
    [Collection(nameof(Programa))]
    public class RespostasGeralTests
    {
        private readonly HttpClient client;

        public RespostasGeralTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ProgramStartTests.Token());
        }

        /// <summary>
        /// An empty JSON object, so the GerRevendaModulo argument is bound with none of its fields
        /// set.
        /// </summary>
        private static StringContent Vazio() => new StringContent("{}", System.Text.Encoding.UTF8, "application/json");

        [Fact]
        public async Task A_GerRevendaModulo_argument_is_logged_without_querying_the_database_so_the_action_error_answers()
        {
            var corpo = await (await client.PostAsync("/CRM/SelecaoClientes/SelRegistroGerRevenda", Vazio())).Content.ReadAsStringAsync();

            // If the body has no JsonSerializationException, the argument was logged without
            // failing to serialize.
            Assert.DoesNotContain("JsonSerializationException", corpo);
            Assert.Contains("OracleException", corpo); // the connection error, which ExceptionManager names by its class
        }

        [Fact]
        public async Task The_test_drive_form_without_filters_prints_its_blank_pictures()
        {
            var resposta = await client.GetAsync("/Fabrica/Selrozo/Relatorio/TestDriveReport");

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            // Every PDF file begins with the "%PDF" header, so a response that starts with it is a
            // real rendered document and not an error page.
            Assert.StartsWith("%PDF", await resposta.Content.ReadAsStringAsync());
        }
    }
}
