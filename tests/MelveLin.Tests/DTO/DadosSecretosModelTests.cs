using System.Collections.Generic;
using System.Reflection;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Infra;
using Xunit;

namespace MelveLin.Tests.DTO
{
    /// <summary>
    /// The secrets come from the deployment's conexao.dat. The reader keeps the file's tags once
    /// loaded, so the case loads the shipped file, gives one tag another value for the read and
    /// puts the shipped value back (the key exists, so the dictionary does not grow).
    /// </summary>
    public class DadosSecretosModelTests
    {
        private static string LerComTag(string tag, string valor, System.Func<string> ler)
        {
            Assert.NotNull(ConexaoDatModelFactory.TagConexaoDatParam(tag));
            var valores = (Dictionary<string, string>)typeof(ConexaoDatModelFactory)
                .GetField("dicionarioValores", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var enviado = valores[tag];
            try
            {
                valores[tag] = valor;
                return ler();
            }
            finally
            {
                valores[tag] = enviado;
            }
        }

        [Fact]
        public void ServicePrincipalMelveLinSecret_is_the_deployments_SERVICE_PRINCIPAL_SECRET()
        {
            Assert.Equal("segredo-da-instalacao", LerComTag("SERVICE_PRINCIPAL_SECRET", "segredo-da-instalacao", () => DadosSecretosModel.ServicePrincipalMelveLinSecret));
        }

        [Fact]
        public void UberClientSecret_is_the_deployments_UBER_CLIENT_SECRET()
        {
            Assert.Equal("segredo-da-instalacao", LerComTag("UBER_CLIENT_SECRET", "segredo-da-instalacao", () => DadosSecretosModel.UberClientSecret));
        }
    }
}
