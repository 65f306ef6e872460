/*
 * Calls PostNomeIdCredere on a module built over a recorded context and inspects the first
 * parameter object that reached it.
 */
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Veiculo.Modulo;
using Xunit;

namespace MelveLin.Tests.Veiculo
{
    /// <summary>The financing company to Credere partner mapping (VEI_BANCOS_CREDERE).</summary>
    public class IntegracaoCredereTests
    {
        [Fact]
        public void A_new_mapping_binds_the_partner_id_and_name_the_insert_names()
        {
            var contexto = ContextoGravado.Novo();
            var modulo = ContextoGravado.Modulo<IntegracaoCredereModulo>(contexto.Contexto);

            modulo.PostNomeIdCredere(new IdNomeCredereModel { IdCredere = 4, NomeCredere = "Banco" });

            // The parameter object's type isn't known here, so properties are read by reflection;
            // a missing property gives null and fails the equality.
            var parametros = contexto.Parametros[0];
            Assert.Equal(4, parametros.GetType().GetProperty("IdCredere")?.GetValue(parametros));
            Assert.Equal("Banco", parametros.GetType().GetProperty("NomeCredere")?.GetValue(parametros));
        }
    }
}
