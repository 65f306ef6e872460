/*
 * Updates one SFTP server through PecIntegracoesSftpModulo and checks that the statement ends on
 * the server id condition. This means the integration id alone does not select every server of
 * that integration.
 */
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.Ecommerce.Modulos;
using Xunit;

namespace MelveLin.Tests.Pecas
{
    /// <summary>
    /// The SFTP servers of an e-commerce integration.
    /// </summary>
    public class PecIntegracoesSftpTests
    {
        [Fact]
        public void Updating_one_server_of_an_integration_touches_only_that_server()
        {
            var contexto = ContextoGravado.Novo();
            var servidor = new PecIntegracoesSftpBaseModel { IdIntsfpt = 7, IdIntegracao = 3 };

            new PecIntegracoesSftpModulo(contexto.Contexto).AlteraRegistroPecIntegracoesSftp(new PecIntegracoesSftpModel { IdIntsfpt = 7, IdIntegracao = 3 }, servidor);

            Assert.EndsWith("ID_INTSFPT = :IdIntsfpt", contexto.Sql[0]);
        }
    }
}
