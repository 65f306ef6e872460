/*
 * Runs the cancelled work order update against a context that records what it is sent, and checks
 * the parameter object the update binds.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using Xunit;

namespace MelveLin.Tests.Scania
{
    /// <summary>The cancelled work order events (SCA_CANCELAMENTO_DD).</summary>
    public class ScaCancelamentoDdTests
    {
        [Fact]
        public void The_update_writes_the_id_of_the_new_data()
        {
            var contexto = ContextoGravado.Novo();

            new ScaCancelamentoDdModulo(contexto.Contexto).AlteraRegistroScaCancelamentoDd(new ScaCancelamentoDdModel { IdCancelaDd = 7 }, new ScaCancelamentoDdBaseModel { IdCancelaDd = 7 });

            // Parametros[0] must be a ScaCancelamentoDdUpdateModel, because the cast throws
            // otherwise and fails the test before the id is compared.
            Assert.Equal(7, ((ScaCancelamentoDdUpdateModel)contexto.Parametros[0]).IdCancelaDd);
        }
    }
}
