/*
 * Gets the list of per-module OpenAPI document addresses from the started program and downloads
 * each document. It compares each document's operation count with the routed actions the
 * ApiExplorer groups under that module, collecting every mismatch or failed download for a single
 * Empty assert. Afterwards it spot-checks the security routes, a route with path parameters, an
 * XML summary, a 412 response and a request example.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Testing;
using MelveLin.Utils;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelveLin.Tests.Start
{
    /// <summary>
    /// The API documents, one a module, at the addresses that /Documentacao/ObterEnderecosModulos lists.
    /// </summary>
    [Collection(nameof(Programa))]
    public class DocumentacaoTests
    {
        private readonly WebApplicationFactory<Program> factory;

        public DocumentacaoTests(WebApplicationFactory<Program> factory)
        {
            this.factory = factory;
        }

        [Fact]
        public async Task Each_listed_address_answers_the_OpenAPI_document_of_its_modules_routes()
        {
            var client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ProgramStartTests.Token());
            var grupos = factory.Services.GetRequiredService<IApiDescriptionGroupCollectionProvider>().ApiDescriptionGroups.Items;
            // Documents are kept by module name for the spot checks after the loop. Failures are
            // collected rather than asserted inside the loop, so one run reports every broken
            // address.
            var documentos = new Dictionary<string, JObject>();
            var falhas = new List<string>();

            foreach (string endereco in JArray.Parse(await client.GetStringAsync("/Documentacao/ObterEnderecosModulos")))
            {
                var resposta = await client.GetAsync(endereco); // "./swagger/X/swagger.json", from the site's root
                var texto = await resposta.Content.ReadAsStringAsync();
                // Only the first line of an error body is kept, so each failure stays on one line.
                if (!resposta.IsSuccessStatusCode) { falhas.Add(endereco + ": " + (int)resposta.StatusCode + " " + texto.Split('\n')[0]); continue; }

                // The module is the third segment of the address: splitting
                // ./swagger/X/swagger.json on '/' gives '.', 'swagger', 'X', 'swagger.json', so
                // index 2 is X.
                var modulo = endereco.Split('/')[2];
                var documento = documentos[modulo] = JObject.Parse(texto);
                // Operations are counted as the verbs under every path, so one path with two verbs
                // counts twice.
                var operacoes = ((JObject)documento["paths"]).Properties().Sum(p => ((JObject)p.Value).Count);
                // The module's actions and those tagged [MethodGroup] with its name, less what the generator refuses: a route with no verb, an IFormFile marked [FromForm].
                var acoes = grupos.SelectMany(g => g.Items).Count(a => (a.GroupName == modulo || a.ActionDescriptor is ControllerActionDescriptor d
                    && d.MethodInfo.GetCustomAttributes<MethodGroupAttribute>().Concat(d.ControllerTypeInfo.GetCustomAttributes<MethodGroupAttribute>()).Any(m => m.GroupName == modulo)) && a.HttpMethod != null
                    && !a.ActionDescriptor.Parameters.Any(p => p.ParameterType == typeof(IFormFile) && p.BindingInfo?.BindingSource == BindingSource.Form));
                // Both counts must be equal, so an action left out of a document or doubled in it
                // shows up here.
                if (operacoes != acoes) falhas.Add(endereco + ": " + operacoes + " operations for the module's " + acoes + " routed actions");
            }

            Assert.Empty(falhas);
            // Requiring more than 100 documents keeps a list that shrank to a few modules from
            // passing the loop.
            Assert.True(documentos.Count > 100);
            var seguranca = (JObject)documentos["Catalogo.Seguranca"]["paths"]; // documents named in AssemblyUtils.ObterDocumentosExtras
            // Ordering by length fixes the order for the comparison: /token, then /RefreshToken,
            // then the login route.
            Assert.Equal(new[] { "/token", "/RefreshToken", "/Geral/Cadastros/Usuarios/EfetuarLogin" }, seguranca.Properties().Select(p => p.Name).OrderBy(p => p.Length));
            Assert.NotNull(documentos["CentralTelefonica"]["paths"]["/FluxoAtendimento/CentralTelefonica/HistoricoDeLigacoes/GetHistoricoLigacoes"]);
            Assert.NotNull(documentos["Financeiro"]["paths"]["/Financeiro/Cadastro/Banco/Lista/{Empresa}/{Revenda}"]["get"]);
            // Its summary comes from the program's XML documentation, the 412 from the codes its HttpPostBeltaro lists.
            var cargaInicial = documentos["Fabrica.Renault"]["paths"]["/Fabrica/Renault/PLRApi/CargaInicial"]["post"];
            Assert.StartsWith("The Async suffix is only in the method name", (string)cargaInicial["summary"]);
            Assert.NotNull(cargaInicial["responses"]["412"]);
            var listAll = documentos["Fabrica.Selrozo"]["paths"]["/Fabrica/Selrozo/MonitorEventos/ListAll"]["post"]; // [SwaggerRequestExample]
            Assert.Equal("ProcessadoOK", (string)listAll["requestBody"]["content"]["application/json"]["example"]["Status"]);
        }
    }
}
