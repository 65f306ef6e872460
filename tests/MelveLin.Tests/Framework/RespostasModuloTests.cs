using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MelveLin.Tests.Start;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace MelveLin.Tests.Framework
{
    /// <summary>
    /// Answers and SQL parameters that derive from BaseModulo, and the file actions, through the program's routes
    /// (no database server runs here).
    /// </summary>
    [Collection(nameof(Programa))]
    public class RespostasModuloTests
    {
        private readonly WebApplicationFactory<Program> factory;
        private readonly HttpClient client;

        public RespostasModuloTests(WebApplicationFactory<Program> factory)
        {
            this.factory = factory;
            client = factory.CreateClient();
        }

        private async Task<(HttpStatusCode, string)> Chama(HttpMethod metodo, string rota, string corpo = null)
        {
            var pedido = new HttpRequestMessage(metodo, rota);
            if (corpo != null) pedido.Content = new StringContent(corpo, System.Text.Encoding.UTF8, "application/json");
            pedido.Headers.Authorization = new AuthenticationHeaderValue("Bearer", ProgramStartTests.Token());
            var resposta = await client.SendAsync(pedido);
            return (resposta.StatusCode, await resposta.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task A_module_as_answer_or_as_sql_parameters_leaves_out_its_context_and_settings()
        {
            var (status, corpo) = await Chama(HttpMethod.Get, "/VendaExternaPecasGraficos/Graficos/SelRegistro");
            var (_, vendedor) = await Chama(HttpMethod.Post, "/CRMPlus/RegistroVisita/ConsultaRegistroVisita/SelRegistroVendedor", "{}");

            Assert.Equal(HttpStatusCode.OK, status);
            Assert.Contains("Volume de Vendas - Balcão x Oficina", corpo);
            Assert.DoesNotContain("DbContext", corpo);
            Assert.DoesNotContain("ConexaoDat", corpo);
            Assert.Contains("OracleException", vendedor); // the connection error, which ExceptionManager names by its class
        }

        [Fact]
        public async Task No_action_declares_an_action_result_as_the_value_of_ActionResult_T()
        {
            // Without a database only DownloadArquivo's own error path reaches its return; the others throw on return
            // once the module answers, so the program's action list is checked as well.
            var (_, resposta) = await Chama(HttpMethod.Post, "/Fabrica/RENNOTIA/RennotiaGarantiaClara/DownloadArquivo", "{}");
            var recusadas = factory.Services.GetRequiredService<IActionDescriptorCollectionProvider>().ActionDescriptors.Items
                .OfType<ControllerActionDescriptor>().Select(a => a.MethodInfo)
                .Where(m => m.ReturnType.IsGenericType && m.ReturnType.GetGenericTypeDefinition() == typeof(ActionResult<>)
                    && typeof(IActionResult).IsAssignableFrom(m.ReturnType.GetGenericArguments()[0]))
                .Select(m => m.DeclaringType.Name + "." + m.Name);

            Assert.Contains("127.0.0.1", resposta);
            Assert.Empty(recusadas);
        }
    }
}
