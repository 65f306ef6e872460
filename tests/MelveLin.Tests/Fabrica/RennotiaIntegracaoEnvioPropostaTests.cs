using System.Reflection;
using System.Runtime.CompilerServices;
using MelveLin.Application.Fabrica.RENNOTIA.Services;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>How the RENNOTIA quote sender reads the CRM's answer to a new quote (POST).</summary>
    public class RennotiaIntegracaoEnvioPropostaTests
    {
        [Fact]
        public void An_error_answer_without_the_quote_leaves_it_unsent_instead_of_throwing()
        {
            // Made without its constructor, whose modules would open the configured database.
            var servico = RuntimeHelpers.GetUninitializedObject(typeof(RennotiaIntegracaoEnvioPropostaService));
            var ler = typeof(RennotiaIntegracaoEnvioPropostaService).GetMethod("RetornarDadosPropostaPost", BindingFlags.NonPublic | BindingFlags.Instance);

            var quote = (QuoteDto)ler.Invoke(servico, new object[] { "{\"error\":{\"code\":\"0x80040217\",\"message\":\"Cliente não encontrado\"}}", new QuoteDto { Proposta = 7 } });

            Assert.Equal(7, quote.Proposta);
            Assert.Null(quote.QuoteId);
        }
    }
}
