using MelveLin.Recapagem.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    // Retreading (AlvoDor) customers: the phone numbers received lose parentheses, hyphens and spaces only.
    public class JunFuncoesGeraisTests
    {
        [Fact]
        public void RemoveCaracterTelefone_strips_parentheses_hyphens_and_spaces_only()
        {
            var modulo = new JunFuncoesGeraisModulo();

            Assert.Equal("1198765432", modulo.RemoveCaracterTelefone("(11) 9876-5432"));
            Assert.Equal("+55.1133334444", modulo.RemoveCaracterTelefone("+55.11 3333-4444"));
        }
    }
}
