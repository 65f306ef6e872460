/*
 * Calls the registration copy route through the shared authenticated host, with a source branch
 * selected and an empty destination. The only requirement is that the route answers 200 OK instead
 * of failing on the empty selection.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MelveLin.Tests.Start;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// Copying registrations between branches (Configuracao/Cadastro/DuplicacaoCadastros).
    /// </summary>
    [Collection(nameof(Programa))]
    public class DuplicacaoCadastrosTests
    {
        private readonly HttpClient client;

        public DuplicacaoCadastrosTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ProgramStartTests.Token());
        }

        [Fact]
        public async Task Confirming_with_no_destination_selected_answers_the_messages_without_an_error()
        {
            // Selections are dot-separated key strings, and the empty destination string is the
            // edge case under test.
            var resposta = await client.PostAsync("/Configuracao/Cadastro/DuplicacaoCadastros/DuplicarCadastro",
                new StringContent("{\"SelecionadosRevendaOrigem\":\"1.1\",\"SelecionadosRevendaDestino\":\"\"}", Encoding.UTF8, "application/json"));

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        }
    }
}
