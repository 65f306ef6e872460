/*
 * Starts the real program through WebApplicationFactory and checks the login route,
 * authentication, model validation, and that every controller can be routed and created from the
 * program's services. Login posts form fields to /token, and Token signs a bearer token for a
 * fixed user, which the other test classes also use. The Programa collection makes all these
 * classes share one started host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Seguranca;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Oracle.ManagedDataAccess.Client;
using Xunit;

namespace MelveLin.Tests.Start
{
    /// <summary>
    /// The program as Program.Main starts it (Startup, its MVC, authentication and hosted services), with the
    /// shipped conexao.dat: no database server runs here.
    /// </summary>
    [Collection(nameof(Programa))]
    public class ProgramStartTests
    {
        private readonly WebApplicationFactory<Program> factory;
        private readonly HttpClient client;

        public ProgramStartTests(WebApplicationFactory<Program> factory)
        {
            this.factory = factory;
            // One client per test instance, with no default Authorization header, so the
            // unauthenticated cases send none and the other cases set it on each request.
            client = factory.CreateClient();
        }

        private Task<HttpResponseMessage> Login(string grantType, string usuario, string senha) =>
            client.PostAsync("/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = grantType, ["username"] = usuario, ["password"] = senha
            }));

        /// <summary>
        /// Built in-process with TokenProvider rather than through /token, so it does not depend on
        /// the login route, and only access_token is kept.
        /// </summary>
        internal static string Token() => TokenProvider.GenerateToken(new DadosGeraTokenModel
        {
            UserName = "usuario", CodigoUsuario = 42, Grupo = "ADM", NomeUsuario = "Usuário", Empresa = 1, Revenda = 1,
            IdSessaoAtiva = 9, ModulosContratados = new List<string> { "OFICINA" }
        }).access_token;

        [Fact]
        public async Task Login_reaches_the_user_check_and_ends_in_the_missing_database_error()
        {
            var resposta = await Login("password", "ADMIN", "x");

            Assert.Equal(HttpStatusCode.BadRequest, resposta.StatusCode);
            // The 400 body must name the database host from conexao.dat, which shows that the
            // login got as far as opening a connection.
            Assert.Contains("127.0.0.1", await resposta.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task Login_with_all_zeros_answers_an_empty_token_without_the_user_check()
        {
            // Zeros for grant type, user and password must answer 200 with an empty or missing
            // access_token, and for a missing key the JObject index gives null.
            var resposta = await Login("0", "0", "0");

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            Assert.True(string.IsNullOrEmpty((string)JObject.Parse(await resposta.Content.ReadAsStringAsync())["access_token"]));
        }

        [Fact]
        public async Task A_route_without_AllowAnonymous_asks_for_the_bearer_token()
        {
            // The token query value does not matter here, because the request carries no
            // Authorization header and must be stopped with 401.
            var resposta = await client.PostAsync("/RefreshToken?token=x", null);

            Assert.Equal(HttpStatusCode.Unauthorized, resposta.StatusCode);
        }
    
        [Fact]
        public async Task With_a_token_the_route_answers_what_its_module_gives()
        {
            var token = Token();
            var pedido = new HttpRequestMessage(HttpMethod.Post, "/RefreshToken?token=" + token);
            // The same token goes in the query and in the header, and the answer must carry an
            // access_token that ValidaToken accepts.
            pedido.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            var resposta = await client.SendAsync(pedido);

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            Assert.True(TokenProvider.ValidaToken((string)JObject.Parse(await resposta.Content.ReadAsStringAsync())["access_token"]));
        }

        [Fact]
        public async Task A_body_that_breaks_its_models_rules_is_answered_400_before_the_module()
        {
            var token = Token();
            var pedido = new HttpRequestMessage(HttpMethod.Post, "/Oficina/Cadastro/Diagnosticos/InserirKitDescricao")
            {
                Content = new StringContent("{\"Empresa\":1,\"Revenda\":1,\"DesKit\":\"KIT\",\"Tipo\":\"X\",\"DesNfMo\":\"MO\",\"CalculaPreco\":\"A\",\"AcrescimoDesconto\":\"N\"}",
                    System.Text.Encoding.UTF8, "application/json")
            };
            pedido.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            var resposta = await client.SendAsync(pedido);

            // Tipo "X" is not an allowed value, so model validation must answer 400 with a message
            // listing the allowed values, checked here by its "K -> Kit" entry.
            Assert.Equal(HttpStatusCode.BadRequest, resposta.StatusCode);
            Assert.Contains("K -> Kit", await resposta.Content.ReadAsStringAsync());
        }

        [Fact]
        public void Every_controller_is_routed_and_created_by_the_programs_own_services()
        {
            // Collects the controller types that own at least one routed action, for comparison
            // with every visible, concrete, non-generic ControllerBase in the program's assembly.
            var roteados = factory.Services.GetRequiredService<IActionDescriptorCollectionProvider>().ActionDescriptors.Items
                .OfType<ControllerActionDescriptor>().Select(a => a.ControllerTypeInfo.AsType()).ToHashSet();
            var controladores = typeof(Startup).Assembly.GetTypes()
                .Where(t => typeof(ControllerBase).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t.IsVisible).ToList();
            var falhas = new List<string>();

            using var escopo = factory.Services.CreateScope();
            foreach (var tipo in controladores)
            {
                // Two controllers of the first commit declare a route and no action.
                bool temAcoes = tipo.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Any(m => !m.IsSpecialName);
                if (temAcoes && !roteados.Contains(tipo)) { falhas.Add(tipo.FullName + ": no routed action"); continue; }
                // An OracleException anywhere in the inner-exception chain counts as created,
                // since the constructor got past resolving its services. Any other exception is
                // recorded with the message of its direct inner exception when there is one.
                try { ActivatorUtilities.CreateInstance(escopo.ServiceProvider, tipo); }
                catch (Exception e) when (Cadeia(e).Any(x => x is OracleException)) { } // created; its constructor reads the missing database
                catch (Exception e) { falhas.Add(tipo.FullName + ": " + (e.InnerException ?? e).Message); }
            }

            // Requiring more than 800 controllers keeps the scan from passing on a wrong assembly.
            // The only failure allowed is FinContaStone, compared by type name alone, and its
            // message is not checked.
            Assert.True(controladores.Count > 800);
            // Startup registers the Open Banking web socket proxy only in a Release build, which also starts the hosted services.
            Assert.Equal(new[] { typeof(MelveLin.Controllers.Financeiro.Cadastros.FinContaStoneController).FullName }, falhas.Select(f => f.Split(':')[0]));
        }

        private static IEnumerable<Exception> Cadeia(Exception e)
        {
            for (; e != null; e = e.InnerException) yield return e;
        }
    }

    /// <summary>
    /// The tests that start the program share one start: two hosts starting side by side race on the static module list
    /// that Startup's authorization setup enumerates (ModulosSistemaModulo.ModulosSistema, filled on first use).
    /// </summary>
    [CollectionDefinition(nameof(Programa))]
    public class Programa : ICollectionFixture<WebApplicationFactory<Program>> { }
}
