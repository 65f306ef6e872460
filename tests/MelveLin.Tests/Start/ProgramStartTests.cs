using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelveLin.Tests.Start
{
    /// <summary>
    /// The program as Program.Main starts it (Startup, its MVC, authentication and hosted services), with the
    /// shipped conexao.dat: no database server runs here.
    /// </summary>
    public class ProgramStartTests : IClassFixture<WebApplicationFactory<Program>>
    {
        private readonly HttpClient client;

        public ProgramStartTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
        }

        private Task<HttpResponseMessage> Login(string grantType, string usuario, string senha) =>
            client.PostAsync("/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = grantType, ["username"] = usuario, ["password"] = senha
            }));

        [Fact]
        public async Task Login_reaches_the_user_check_and_ends_in_the_missing_database_error()
        {
            var resposta = await Login("password", "ADMIN", "x");

            Assert.Equal(HttpStatusCode.BadRequest, resposta.StatusCode);
            Assert.Contains("127.0.0.1", await resposta.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task Login_with_all_zeros_answers_an_empty_token_without_the_user_check()
        {
            var resposta = await Login("0", "0", "0");

            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            Assert.True(string.IsNullOrEmpty((string)JObject.Parse(await resposta.Content.ReadAsStringAsync())["access_token"]));
        }

        [Fact]
        public async Task A_route_without_AllowAnonymous_asks_for_the_bearer_token()
        {
            var resposta = await client.PostAsync("/RefreshToken?token=x", null);

            Assert.Equal(HttpStatusCode.Unauthorized, resposta.StatusCode);
        }
    }
}
