using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The negotiation total, which counts as the negotiation query does: bonus and accessories added, discount taken off.
    /// </summary>
    public class NegociacaoFaaTests
    {
        [Fact]
        public void The_total_adds_bonus_and_accessories_and_takes_off_the_discount()
        {
            var parametros = new ParametrosSomaTotal { SubTotal = 100, ValorBonus = 5, ValorAcessorio = 20, ValorDesconto = 10 };

            Assert.Equal(115, new NegociacaoFaaModulo(ContextoGravado.Novo().Contexto).SomaTotal(parametros));
        }
    }
}
