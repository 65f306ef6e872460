/*
 * Downloads the endpoint spreadsheet as bytes, opens it with ClosedXML and checks rows of the
 * first sheet below the header by module, action, route and summary.
 */
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace MelveLin.Tests.Start
{
    /// <summary>
    /// The endpoint spreadsheet that /Documentacao/ObterPlanilhaApi answers.
    /// </summary>
    [Collection(nameof(Programa))]
    public class PlanilhaApiTests
    {
        private readonly WebApplicationFactory<Program> factory;

        public PlanilhaApiTests(WebApplicationFactory<Program> factory)
        {
            this.factory = factory;
        }

        [Fact]
        public async Task The_catalogue_spreadsheet_lists_each_grouped_action_with_its_route_and_summary()
        {
            var client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", ProgramStartTests.Token());

            using var planilha = new XLWorkbook(new MemoryStream(await client.GetByteArrayAsync("/Documentacao/ObterPlanilhaApi")));
            // Skip(1) drops the header row. Cells are then read by position: 1 is the module, 2
            // the action, 3 the route and 4 the summary.
            var linhas = planilha.Worksheet(1).RowsUsed().Skip(1).ToList();

            Assert.Contains(linhas, l => l.Cell(1).GetString() == "Catalogo.Seguranca" && l.Cell(2).GetString() == "ValidaUsuario" && l.Cell(3).GetString() == "token");
            // Single fails unless RefreshToken has exactly one row under that module. Its summary
            // is matched only on its opening words.
            var refreshToken = linhas.Single(l => l.Cell(1).GetString() == "Catalogo.Seguranca" && l.Cell(2).GetString() == "RefreshToken");
            Assert.StartsWith("Unlike the token action", refreshToken.Cell(4).GetString());
        }
    }
}
