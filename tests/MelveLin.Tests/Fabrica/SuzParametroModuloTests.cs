/*
 * Runs the DN lookups of SuzParametroModulo and MitParametroModulo on a recorded context. For
 * every recorded command, it checks that each :name placeholder in the SQL matches a property of
 * the parameter object, ignoring case.
 */
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.Fabrica.DRARORO.Modulos;
using Xunit;

namespace MelveLin.Tests.Fabrica
{
    /// <summary>The DN lookups of the Suzuki and Mitsubishi dealers (SUZ_PARAMETRO, MIT_PARAMETRO).</summary>
    public class SuzParametroModuloTests
    {
        [Fact]
        public void The_dn_lookups_bind_every_parameter_their_query_names()
        {
            var contexto = ContextoGravado.Novo();
            new SuzParametroModulo(contexto.Contexto).ObterDn(1, 2);
            new MitParametroModulo(contexto.Contexto).ObterDn(1, 2);

            foreach (var (_, sql, parametros) in contexto.Comandos)
            {
                var nomes = parametros.GetType().GetProperties().Select(p => p.Name.ToUpperInvariant()).ToList();
                // A placeholder is matched as a colon followed by word characters, so one inside a
                // string literal counts as well.
                Assert.All(Regex.Matches(sql, @":(\w+)").Select(m => m.Groups[1].Value.ToUpperInvariant()), n => Assert.Contains(n, nomes));
            }
        }
    }
}
