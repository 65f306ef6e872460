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

        [Theory]
        [InlineData(nameof(DadosSecretosModel.UberClientSecret), "UBER_CLIENT_SECRET")]
        [InlineData(nameof(DadosSecretosModel.EqualsTokenOnboard), "EQUALS_TOKEN_ONBOARD")]
        [InlineData(nameof(DadosSecretosModel.DataStockPassword), "DATASTOCK_PASSWORD")]
        [InlineData(nameof(DadosSecretosModel.RaioXToken), "RAIOX_TOKEN")]
        [InlineData(nameof(DadosSecretosModel.ObvavexClientSecret), "OBVAVEX_CLIENT_SECRET")]
        [InlineData(nameof(DadosSecretosModel.BarramentoBeltaroSenha), "BARRAMENTO_SENHA")]
        [InlineData(nameof(DadosSecretosModel.BarramentoBeltaroSecretMelveLin), "BARRAMENTO_SECRET")]
        [InlineData(nameof(DadosSecretosModel.NisRecallTokenPass), "NIS_RECALL_PASSWORD")]
        [InlineData(nameof(DadosSecretosModel.NisRecallTokenHash), "NIS_RECALL_HASH")]
        [InlineData(nameof(DadosSecretosModel.ChaveCriptografiaDRARORORecall), "DRARORO_RECALL_CHAVE_CRIPTOGRAFIA")]
        [InlineData(nameof(DadosSecretosModel.SenhaDRARORORecall), "DRARORO_RECALL_SENHA")]
        [InlineData(nameof(DadosSecretosModel.ChaveDRARORORecall), "DRARORO_RECALL_CHAVE")]
        [InlineData(nameof(DadosSecretosModel.SalesForceApiKeyMelveLin), "SALESFORCE_API_KEY_DMS")]
        [InlineData(nameof(DadosSecretosModel.SalesForceApiKeyAutoShop), "SALESFORCE_API_KEY_AUTOSHOP")]
        [InlineData(nameof(DadosSecretosModel.TokenDMSNotifica), "DMS_NOTIFICA_TOKEN")]
        [InlineData(nameof(DadosSecretosModel.TokenAutoNotifica), "AUTO_NOTIFICA_TOKEN")]
        [InlineData(nameof(DadosSecretosModel.TokenSuportePreditivo), "SUPORTE_PREDITIVO_TOKEN")]
        [InlineData(nameof(DadosSecretosModel.ScaSaslPassword), "SCA_SASL_PASSWORD")]
        [InlineData(nameof(DadosSecretosModel.ServiceDMSPwdSiCom), "SICOM_SERVICE_PASSWORD")]
        [InlineData(nameof(DadosSecretosModel.SenhaEmailSms), "EMAIL_SMS_SENHA")]
        [InlineData(nameof(DadosSecretosModel.RenPlrApiPassword), "REN_PLR_API_PASSWORD")]
        [InlineData(nameof(DadosSecretosModel.AutoAssistenteIaApiKey), "AUTO_ASSISTENTE_IA_API_KEY")]
        [InlineData(nameof(DadosSecretosModel.PrivateKeyOkta), "OKTA_PRIVATE_KEY")]
        [InlineData(nameof(DadosSecretosModel.SenhaCertificadoOkta), "OKTA_CERTIFICADO_SENHA")]
        public void Client_secrets_passwords_keys_and_tokens_are_the_deployments_tags(string propriedade, string tag)
        {
            Assert.Equal("segredo-da-instalacao", LerComTag(tag, "segredo-da-instalacao", () => (string)typeof(DadosSecretosModel).GetProperty(propriedade).GetValue(null)));
        }
    }
}
