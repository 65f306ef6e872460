using System.Reflection;
using MelveLin.CRM.Modulo;
using MelveLin.Infra.Interfaces;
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
            var contexto = DispatchProxy.Create<IMelveLinDbContext, CacParametroTests.ComandosSql>();
            var modulo = new CacContatoModulo(contexto);

            modulo.ObterStatusContato(1, 2, 7, "V", false);
            modulo.ObterStatusContato(1, 2, 7, "V", true);

            var sql = ((CacParametroTests.ComandosSql)(object)contexto).Sql;
            Assert.Contains("CCO.REVENDA = :revenda", sql[0]);
            Assert.DoesNotContain("CCO.REVENDA = :revenda", sql[1]);
        }
    }
}
