/*
 * Covers two paths. First, the print-request key is read through a DispatchProxy context that
 * records each statement with its transaction. Second, the full socket route: the test polls
 * PortaComunicacao until the configuration is saved, then connects a TcpClient as the printer app
 * and sends a JSON registration. It then calls the print route and reads the JSON forwarded on
 * that same socket.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Tests.Oficina;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelveLin.Tests.Geral
{
    /// <summary>
    /// Romaneio printing through the program's start: SocketImpressoraService listens on the port of the shipped
    /// portaImpressoras.dat (0 on a first start: a free port, written back to the file for the next starts).
    /// </summary>
    [Collection(nameof(MelveLin.Tests.Start.Programa))]
    public class ImpressaoRomaneioTests
    {
        /// <summary>
        /// Each test instance builds its own client carrying the bearer token from
        /// ProgramStartTests.
        /// </summary>
        private readonly HttpClient client;

        public ImpressaoRomaneioTests(WebApplicationFactory<Program> factory)
        {
            client = factory.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MelveLin.Tests.Start.ProgramStartTests.Token());
        }

        [Fact]
        public void The_new_print_request_key_is_read_in_the_callers_transaction()
        {
            // The proxy both implements IMelveLinDbContext and is a ContextoComTransacao. Casting
            // it back exposes the recorded Sql and Transacoes.
            var contexto = (OfiServicosRegrasTests.ContextoComTransacao)(object)DispatchProxy.Create<IMelveLinDbContext, OfiServicosRegrasTests.ContextoComTransacao>();
            var modulo = ContextoGravado.Modulo<GerImpressaoRomaneioModulo>(contexto.Contexto);
            var transacao = new OfiServicosRegrasTests.TransacaoFalsa();

            modulo.CriaRegistroGerImpressaoRomaneio(new GerImpressaoRomaneioModel(), null, transacao);

            // The first statement fetches MAX(ID). Assert.Same proves it ran in the exact
            // transaction object that was passed in, not in one opened by the module.
            Assert.Contains("MAX(ID)", contexto.Sql[0]);
            Assert.Same(transacao, contexto.Transacoes[0]);
        }

        [Fact]
        public async Task An_app_registered_on_the_port_receives_the_romaneio_sent_to_its_printer()
        {
            JObject porta = null;
            // Up to 50 tries with 100 ms between them, about five seconds in all. The delay sits
            // in the loop's increment, so it follows each try.
            for (int i = 0; i < 50 && (porta == null || !(bool)porta["ConfiguracaoSalva"]); i++, await Task.Delay(100))
                porta = JObject.Parse(await client.GetStringAsync("/ImpressaoRomaneio/PortaComunicacao"));
            // If the wait runs out, the last answer is shown as the failure message.
            Assert.True((bool)porta["ConfiguracaoSalva"], porta.ToString());

            // The service accepts each connection as it comes.
            using var app = new TcpClient();
            await app.ConnectAsync(IPAddress.Loopback, (int)porta["Porta"]);
            // The registration names company 1, branch 2 and printer 3, matching the first three
            // segments of the print route below.
            await app.GetStream().WriteAsync(Encoding.UTF8.GetBytes("{\"Empresa\":1,\"Revenda\":2,\"Impressora\":3}"));

            HttpResponseMessage resposta = null;
            // A 412 answer is retried on the same 50 × 100 ms schedule, and any other status ends
            // the loop.
            for (int i = 0; i < 50 && (resposta == null || resposta.StatusCode == HttpStatusCode.PreconditionFailed); i++, await Task.Delay(100))
                resposta = await client.GetAsync("/ImpressaoRomaneio/1/2/3/100/5001/7/false");

            // The body is a JSON string, hence the escaped outer quotes.
            Assert.Equal("\"Romaneio 5001 enviado para a impressora 3.\"", await resposta.Content.ReadAsStringAsync());
            var bytes = new byte[256];
            // The 10-second token makes a message that never arrives fail the test instead of
            // hanging it.
            int lidos = await app.GetStream().ReadAsync(bytes, new CancellationTokenSource(10000).Token);
            // The route segments map in order to Contato 100, Romaneio 5001, Usuario 7 and
            // Reimpressao false. They are appended after the registration's three keys.
            Assert.Equal("{\"Empresa\":1,\"Revenda\":2,\"Impressora\":3,\"Contato\":100,\"Romaneio\":5001,\"Usuario\":7,\"Reimpressao\":false}",
                Encoding.UTF8.GetString(bytes, 0, lidos));
        }

        [Fact]
        public async Task Two_apps_registered_one_after_the_other_both_receive_their_romaneio()
        {
            JObject porta = null;
            for (int i = 0; i < 50 && (porta == null || !(bool)porta["ConfiguracaoSalva"]); i++, await Task.Delay(100))
                porta = JObject.Parse(await client.GetStringAsync("/ImpressaoRomaneio/PortaComunicacao"));
            Assert.True((bool)porta["ConfiguracaoSalva"], porta.ToString());

            // Printers 4 and 5 connect within a second: the second is not kept waiting for a minute.
            using var app4 = new TcpClient();
            using var app5 = new TcpClient();
            // Both apps connect and register before any print request is made, so the second
            // registration comes in while the first connection is still open.
            foreach (var (app, impressora) in new[] { (app4, 4), (app5, 5) })
            {
                await app.ConnectAsync(IPAddress.Loopback, (int)porta["Porta"]);
                await app.GetStream().WriteAsync(Encoding.UTF8.GetBytes("{\"Empresa\":1,\"Revenda\":2,\"Impressora\":" + impressora + "}"));
            }

            // Requests go out for printer 4 and then printer 5, each with its own retry loop.
            foreach (var (app, impressora) in new[] { (app4, 4), (app5, 5) })
            {
                HttpResponseMessage resposta = null;
                for (int i = 0; i < 50 && (resposta == null || resposta.StatusCode == HttpStatusCode.PreconditionFailed); i++, await Task.Delay(100))
                    resposta = await client.GetAsync($"/ImpressaoRomaneio/1/2/{impressora}/100/5002/7/false");

                Assert.Equal($"\"Romaneio 5002 enviado para a impressora {impressora}.\"", await resposta.Content.ReadAsStringAsync());
                var bytes = new byte[256];
                int lidos = await app.GetStream().ReadAsync(bytes, new CancellationTokenSource(10000).Token);
                // The trailing comma keeps "Impressora":4 from matching a longer number such as
                // 45.
                Assert.Contains("\"Impressora\":" + impressora + ",", Encoding.UTF8.GetString(bytes, 0, lidos));
            }
        }
    }
}
