using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace MelveLin.Tests.VEP
{
    /// <summary>
    /// Saving the VEP configuration (ParametrosConfiguracaoVepModulo.GravaConfiguracoesVep).
    /// </summary>
    [Collection(nameof(MelveLin.Tests.Start.Programa))]
    public class ParametrosConfiguracaoVepTests
    {
        private readonly HttpClient client;

        public ParametrosConfiguracaoVepTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            // The token from ProgramStartTests.Token sends the request as a logged-in user, whose
            // profile the save then reads.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MelveLin.Tests.Start.ProgramStartTests.Token());
        }

        [Fact]
        public async Task The_save_reads_the_logged_in_users_profile_before_writing_not_the_sent_flag()
        {
            // ExibeConfiguracoes is sent as true; the save is expected to go to the profile read
            // first instead of trusting this flag.
            var corpo = "{\"Empresa\":1,\"Revenda\":1,\"ExibeConfiguracoes\":true,\"ImprimirRomaneioNoInicioDaSeparacao\":true,"
                + "\"ParametrosVolumesDeVendas\":{},\"OpcoesCalculoRentabilidade\":{}}";

            // The body is read whatever the status code, since the failure text is what the
            // asserts inspect.
            var resposta = await (await client.PostAsync("/VendaExternaPecas/VisaoVendedor/GravaConfiguracao",
                new StringContent(corpo, Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();

            Assert.Contains("127.0.0.1", resposta); // the missing database
            Assert.Contains("Conexao.GetScalar", resposta); // the user's profile
            Assert.DoesNotContain("MelveLinDbContext.Execute", resposta); // the PEC_PARAMETRO update
        }
    }
}
