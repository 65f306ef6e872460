/*
 * AuthenticationModulo requests a token for each revenda in RevendaParams; a revenda with no
 * stored parameters must yield a result that carries the not-found message.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Dealer;
using MelveLin.Fabrica.PRIRALOR.Modulo;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The PRIRALOR token request for each configured revenda.</summary>
    public class AuthenticationModuloTests
    {
        [Fact]
        public async Task A_revenda_without_dealer_parameters_gets_the_not_found_message()
        {
            var contexto = ContextoGravado.Novo();
            // The async parameter query answers null.
            contexto.Respostas[typeof(Task<DealerParametersModel>)] = Task.FromResult<DealerParametersModel>(null);
            var modulo = ContextoGravado.Modulo<AuthenticationModulo>(contexto.Contexto);
            // The list is set through reflection with a single revenda, so the loop runs once.
            typeof(AuthenticationModulo).GetProperty(nameof(AuthenticationModulo.RevendaParams)).SetValue(modulo, new List<int> { 1 });

            var resposta = await modulo.GetAuthenticationTokenAccess();

            Assert.Equal("Parâmetros de autenticação não encontrados.", resposta.Message);
        }
    }
}
