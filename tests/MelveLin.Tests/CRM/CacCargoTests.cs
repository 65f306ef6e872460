/*
 * Deleting a job role checks whether the company's approval policies still use it, across all of
 * the company's dealers. The test looks at the first statement the module records and at the error
 * it throws.
 */
using MelveLin.CRM.Modulo;
using MelveLin.ExceptionManager;
using Xunit;

namespace MelveLin.Tests.CRM
{
    /// <summary>
    /// Job-role records: deleting a company-wide role.
    /// </summary>
    public class CacCargoTests
    {
        [Fact]
        public void Deleting_a_role_checks_the_approval_policies_of_every_dealer_of_the_company()
        {
            var contexto = ContextoGravado.Novo();
            // Every call that returns an int answers 1, so any count the module reads comes back
            // as 1 and the test expects the policy error.
            contexto.Respostas[typeof(int)] = 1;

            var erro = Assert.Throws<BeltaroException>(() => new CacCargoModulo(contexto.Contexto).ExcluiRegistroCacCargo(1, 2, 5));

            Assert.Contains("Política de Alçadas", erro.Message);
            // The first recorded statement reads the policy table with no dealer filter, so
            // policies at every dealer of the company count.
            Assert.Contains("FAT_POLITICA_ALCADAS", contexto.Sql[0]);
            Assert.DoesNotContain("REVENDA", contexto.Sql[0]);
        }
    }
}
