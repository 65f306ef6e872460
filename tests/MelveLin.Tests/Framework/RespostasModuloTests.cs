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
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ProgramStartTests.Token());
        }

        private static StringContent Vazio() => new StringContent("{}", System.Text.Encoding.UTF8, "application/json");

        [Fact]
        public async Task A_module_as_answer_or_as_sql_parameters_leaves_out_its_context_and_settings()
        {
            var graficos = await client.GetAsync("/VendaExternaPecasGraficos/Graficos/SelRegistro");
            var corpo = await graficos.Content.ReadAsStringAsync();
            var vendedor = await (await client.PostAsync("/CRMPlus/RegistroVisita/ConsultaRegistroVisita/SelRegistroVendedor", Vazio())).Content.ReadAsStringAsync();

            Assert.Equal(HttpStatusCode.OK, graficos.StatusCode);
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
            var resposta = await (await client.PostAsync("/Fabrica/RENNOTIA/RennotiaGarantiaClara/DownloadArquivo", Vazio())).Content.ReadAsStringAsync();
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
