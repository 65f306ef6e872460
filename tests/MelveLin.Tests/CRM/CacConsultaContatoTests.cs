/*
 * Checks that the contact search builds its SQL from the caller's codes as values. It calls the
 * static selection builders directly and reads each command text and the parameter object it
 * binds. It also posts a full search to the running web app and reads the SQL back from the error
 * the database returns. It checks there how an apostrophe, dealer lists and quoted origins end up
 * in the statement.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MelveLin.CRM.Modulo;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The contact search (CacConsultaContatoModulo): its selections and the search itself take the caller's codes as
    /// values, not as SQL text.
    /// </summary>
    [Collection(nameof(MelveLin.Tests.Start.Programa))]
    public class CacConsultaContatoTests
    {
        private readonly HttpClient client;

        /// <summary>
        /// The client sends the bearer token that ProgramStartTests.Token returns with every
        /// request, so the search endpoint is reached as an authenticated caller.
        /// </summary>
        public CacConsultaContatoTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MelveLin.Tests.Start.ProgramStartTests.Token());
        }

        [Fact]
        public void The_selections_bind_the_origin_and_dealership_lists()
        {
            // Only the company is set, which is all the three selections need here.
            var filtro = new CacConsultaContatoModulo { empresa = 1 };

            // The codes arrive as one comma-separated string, "1,2".
            var subtipos = CacConsultaContatoModulo.SelRegistroSubtipoTrafego(filtro, "1,2");
            var times = CacConsultaContatoModulo.SelRegistroTimeVendas(filtro, "1,2");
            var usuarios = CacConsultaContatoModulo.SelRegistroUsuario(filtro, "1,2");

            // The text keeps only the placeholder, and the parameter object carries the split
            // codes as strings: "1,2" becomes ["1","2"]. JObject.FromObject reads the parameter
            // object whatever its type is.
            Assert.Contains("ORIGEM_TRAFEGO in :origem ", subtipos.fCommandText);
            Assert.Equal(new[] { "1", "2" }, JObject.FromObject(subtipos.Parameters)["origem"].ToObject<string[]>());
            Assert.EndsWith("REVENDA IN :revenda", times.fCommandText);
            Assert.Equal(new[] { "1", "2" }, JObject.FromObject(times.Parameters)["revenda"].ToObject<string[]>());
            Assert.Contains("FV.REVENDA in :revenda ", usuarios.fCommandText);
            Assert.Equal(new[] { "1", "2" }, JObject.FromObject(usuarios.Parameters)["revenda"].ToObject<string[]>());
        }

        [Fact]
        public async Task The_search_keeps_an_event_code_with_an_apostrophe_one_value()
        {
            // The origins come already quoted ("'M', 'P'") and the event code holds an apostrophe
            // (D'AGUA), so both ways of passing codes go through the search.
            var corpo = "{\"tipoDeFiltro\":\"A\",\"origemContato\":\"'M', 'P'\",\"eventos\":\"D'AGUA\",\"usuarios\":\"1\",\"revenda\":\"1,2\","
                + "\"abertoFechado\":\"A\",\"dataAtual\":\"2026-12-16\",\"dataAbertura\":\"2026-12-01\",\"dataFechamento\":\"2026-12-16\"}";

            var resposta = await client.PostAsync("/CRM/ConsultaCadastro/ObterResultadoConsulta", new StringContent(corpo, Encoding.UTF8, "application/json"));
            var sql = (string)JArray.Parse(await resposta.Content.ReadAsStringAsync())[3]; // the database error carries the SQL

            // The apostrophe is doubled, so D'AGUA stays the single literal 'D''AGUA' and does not
            // end the string early. "1,2" becomes '1', '2' and the quoted origins stay as sent.
            Assert.Contains("EVENTO in ('D''AGUA')", sql);
            Assert.Contains("CAC.REVENDA in ('1', '2')", sql);
            Assert.Contains("CAC.USUARIO_ABRIU in ('1')", sql);
            Assert.Contains("CAC.ORIGEM in ('M', 'P')", sql);
            Assert.Contains("between CAST('2026-12-01' AS DATETIME) and", sql);
        }
    }
}
