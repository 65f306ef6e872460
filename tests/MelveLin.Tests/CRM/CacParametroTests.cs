/*
 * Two paths reach the CAC_PARAMETRO row. One test calls a route through the hosted application
 * with a bearer token and reads the response. The other runs CacParametroModulo on a recording
 * context and checks the select and update text it builds. The shared column must be read under
 * both aliases yet set only once.
 */
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The whole CAC_PARAMETRO row, whose model gives SUB_TIPO_CONTATO_INTEG_TER to two properties.
    /// </summary>
    [Collection(nameof(MelveLin.Tests.Start.Programa))]
    public class CacParametroTests
    {
        private readonly HttpClient client;

        public CacParametroTests(WebApplicationFactory<Program> factory)
        {
            // xUnit builds the class once per test, so each test gets its own client from the
            // shared factory, authorized with the token the start tests hand out.
            client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MelveLin.Tests.Start.ProgramStartTests.Token());
        }

        [Fact]
        public async Task The_new_contact_inputs_read_the_CRM_parameters_from_the_database()
        {
            var resposta = await client.GetAsync("/Veiculos/AtendimentoCliente/InputVisiveisNovoContato/1/1");

            // This passes only if the parameter row in the test database holds this value, so it
            // shows that the route read that row.
            Assert.Contains("127.0.0.1", await resposta.Content.ReadAsStringAsync());
        }

        [Fact]
        public void The_shared_column_fills_both_properties_and_is_written_once()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = new CacParametroModulo(contexto.Contexto);

            modulo.ObterRegistroCacParametro(1, 1);
            modulo.AtualizaParametrosCrmModulo(new CacParametroCompletoModel());

            var sql = contexto.Sql;
            // The first statement is the read: it must alias the column twice, in this order.
            Assert.Equal(new[] { "SubTipoContatoIntegTerceiros", "SubTipoContatoIntegTer" },
                Regex.Matches(sql[0], @"SUB_TIPO_CONTATO_INTEG_TER as (\w+)").Select(m => m.Groups[1].Value));
            // The second statement is the update, whose SET must bind the column from just one
            // property.
            Assert.Equal(new[] { "SubTipoContatoIntegTer" },
                Regex.Matches(sql[1], @"SUB_TIPO_CONTATO_INTEG_TER = :(\w+)").Select(m => m.Groups[1].Value));
        }
    }
}
