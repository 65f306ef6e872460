using MelveLin.CRM.Modulo;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// The open-contact lookup that blocks a new contact for a client who already has one.
    /// </summary>
    public class CacContatoTests
    {
        [Fact]
        public void The_open_contact_lookup_keeps_to_the_dealership_unless_all_dealerships_are_searched()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = new CacContatoModulo(contexto.Contexto);

            modulo.ObterStatusContato(1, 2, 7, "V", false);
            modulo.ObterStatusContato(1, 2, 7, "V", true);

            var sql = contexto.Sql;
            Assert.Contains("CCO.REVENDA = :revenda", sql[0]);
            Assert.DoesNotContain("CCO.REVENDA = :revenda", sql[1]);
        }
    }
}
