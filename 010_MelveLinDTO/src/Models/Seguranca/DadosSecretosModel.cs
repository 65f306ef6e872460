/*
 * Supplies outside-service settings as static getter-only properties, so code reads them straight
 * from the type, such as DadosSecretosModel.UberClientSecret, with no instance to create. Each
 * tag-backed getter passes a fixed tag name to ConexaoDatModelFactory.TagConexaoDatParam on every
 * read and stores nothing itself, so the caller gets whatever the factory returns at that moment.
 * Several literals are returned under more than one property name. The one field,
 * ConnectionStringAppInsights, is set once when the type is initialized.
 */
using MelveLin.Infra;

namespace MelveLin.DTO.Models.Seguranca
{
    /// <summary>
    /// Static holder for the credentials, keys and endpoints used to reach outside services. The
    /// secrets (client secrets, passwords, keys, tokens) are read from their conexao.dat tag, so
    /// each deployment holds its own (null when the tag is missing); the other getters return a
    /// fixed literal, so changing one of those means rebuilding and redeploying.
    /// </summary>
    public static class DadosSecretosModel
    {
        public static string UberClientId
        {
            get
            {
                return "<uber-client-id>";
            }
        }

        /// <summary>
        /// The tag string is the key looked up in conexao.dat, so renaming it here means renaming
        /// that tag in every deployment's file, or the lookup no longer finds the value.
        /// </summary>
        public static string UberClientSecret
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("UBER_CLIENT_SECRET");
            }
        }

        public static string StoneBankingClientId
        {
            get
            {
                return "<stone-banking-client-id>";
            }
        }

        /// <summary>
        /// The tag is looked up again on each access; a caller that keeps the returned string keeps
        /// that value even if conexao.dat later changes.
        /// </summary>
        public static string EqualsTokenOnboard
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("EQUALS_TOKEN_ONBOARD");
            }
        }

        public static string DataStockPassword
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("DATASTOCK_PASSWORD");
            }
        }

        public static string RaioXToken
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("RAIOX_TOKEN");
            }
        }

        public static string ObvavexClientId
        {
            get
            {
                return "<obvavex-client-id>";
            }
        }

        public static string ObvavexClientSecret
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("OBVAVEX_CLIENT_SECRET");
            }
        }


        /// <summary>
        /// The user name is a literal, while the password and secret below come from the
        /// BARRAMENTO_SENHA and BARRAMENTO_SECRET tags.
        /// </summary>
        public static string BarramentoBeltaroUsuario
        {
            get
            {
                return "<barramento-usuario>";
            }
        }

        public static string BarramentoBeltaroSenha
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("BARRAMENTO_SENHA");
            }
        }

        public static string BarramentoBeltaroSecretMelveLin
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("BARRAMENTO_SECRET");
            }
        }

        /// <summary>
        /// Of the four NisRecallToken properties, the client id and user are literals and the
        /// password and hash come from conexao.dat, so only the latter two can differ per
        /// deployment.
        /// </summary>
        public static string NisRecallTokenClientId
        {
            get
            {
                return "<nis-recall-client-id>";
            }
        }

        public static string NisRecallTokenUser
        {
            get
            {
                return "<nis-recall-user>";
            }
        }

        public static string NisRecallTokenPass
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("NIS_RECALL_PASSWORD");
            }
        }

        public static string NisRecallTokenHash
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("NIS_RECALL_HASH");
            }
        }

        /// <summary>
        /// The tenant id and client id are both literals; only ServicePrincipalMelveLinSecret
        /// varies by deployment, so a different tenant means editing these two.
        /// </summary>
        public static string ServicePrincipalMelveLinTenantId
        {
            get
            {
                return "<service-principal-tenant-id>";
            }
        }
        public static string ServicePrincipalMelveLinClientId
        {
            get
            {
                return "<service-principal-client-id>";
            }
        }
        public static string ServicePrincipalMelveLinSecret
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("SERVICE_PRINCIPAL_SECRET");
            }
        }

        /// <summary>
        /// Three of the four DRARORORecall values (this key, the password and ChaveDRARORORecall)
        /// are tags; only UsuarioDRARORORecall is a literal.
        /// </summary>
        public static string ChaveCriptografiaDRARORORecall
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("DRARORO_RECALL_CHAVE_CRIPTOGRAFIA");
            }
        }

        public static string UsuarioDRARORORecall
        {
            get
            {
                return "<draroro-recall-user>";
            }
        }
        public static string SenhaDRARORORecall
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("DRARORO_RECALL_SENHA");
            }
        }
        public static string ChaveDRARORORecall
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("DRARORO_RECALL_CHAVE");
            }
        }

        public static string SalesForceProductKeyMelveLin
        {
            get
            {
                return "<salesforce-product-key-dms>";
            }
        }
        /// <summary>
        /// ChaveAutoNotifica returns this same literal, so change both together.
        /// </summary>
        public static string SalesForceProductKeyAutoShop
        {
            get
            {
                return "<salesforce-product-key-autoshop>";
            }
        }
        /// <summary>
        /// The tag name ends in DMS while the property name ends in MelveLin; look for
        /// SALESFORCE_API_KEY_DMS in conexao.dat, not the property name.
        /// </summary>
        public static string SalesForceApiKeyMelveLin
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("SALESFORCE_API_KEY_DMS");
            }
        }
        public static string SalesForceApiKeyAutoShop
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("SALESFORCE_API_KEY_AUTOSHOP");
            }
        }

        /// <summary>
        /// Returns the same literal as SalesForceProductKeyMelveLin. Change both together or the
        /// two will drift apart.
        /// </summary>
        public static string ChaveDMSNotifica
        {
            get
            {
                return "<salesforce-product-key-dms>";
            }
        }

        public static string ChaveAutoNotifica
        {
            get
            {
                return "<salesforce-product-key-autoshop>";
            }
        }

        /// <summary>
        /// Unlike the ChaveDMSNotifica and ChaveAutoNotifica literals, the Notifica tokens come
        /// from conexao.dat, so the key is fixed at build time while the token is set per
        /// deployment.
        /// </summary>
        public static string TokenDMSNotifica
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("DMS_NOTIFICA_TOKEN");
            }
        }

        public static string TokenAutoNotifica
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("AUTO_NOTIFICA_TOKEN");
            }
        }

        public static string TokenSuportePreditivo
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("SUPORTE_PREDITIVO_TOKEN");
            }
        }

        /// <summary>
        /// Both LicencaMobile values are literals, so unlike the tag-backed keys they are the same
        /// in every deployment.
        /// </summary>
        public static string ChaveCriptografiaLicencaMobile
        {
            get
            {
                return "<licenca-mobile-encryption-key>";
            }
        }

        public static string ChaveHashLicencaMobile
        {
            get
            {
                return "<licenca-mobile-hash-key>";
            }
        }

        /// <summary>
        /// The SASL username is a literal, while its password comes from the SCA_SASL_PASSWORD tag.
        /// </summary>
        public static string ScaSaslUsername
        {
            get
            {
                return "<sca-sasl-username>";
            }
        }

        public static string ScaSaslPassword
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("SCA_SASL_PASSWORD");
            }
        }

        /// <summary>
        /// Returns the same literal as ServiceDMSSiCom, so a change to one is not picked up by the
        /// other.
        /// </summary>
        public static string ScaSaslChave
        {
            get
            {
                return "<sicom-service-user>";
            }
        }

        public static string ServiceDMSSiCom
        {
            get
            {
                return "<sicom-service-user>";
            }
        }

        public static string ServiceDMSPwdSiCom
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("SICOM_SERVICE_PASSWORD");
            }
        }

        /// <summary>
        /// EmailSms returns this same literal, so the two must be edited together.
        /// </summary>
        public static string UsuarioEmailSms
        {
            get
            {
                return "sms@mail.example";
            }
        }
        public static string SenhaEmailSms
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("EMAIL_SMS_SENHA");
            }
        }
        public static string ServidorEmailSms
        {
            get
            {
                return "smtp.terra.com.br";
            }
        }
        /// <summary>
        /// Returned as a string, not a number, so a caller that needs an integer must parse it; as
        /// a literal it cannot be set per deployment.
        /// </summary>
        public static string PortaEmailSms
        {
            get
            {
                return "25";
            }
        }
        public static string EmailSms
        {
            get
            {
                return "sms@mail.example";
            }
        }

        /// <summary>
        /// Only RenPlrApiPassword of this pair is read from conexao.dat.
        /// </summary>
        public static string RenPlrApilUser
        {
            get
            {
                return "api.user@partner.example";
            }
        }

        public static string RenPlrApiPassword
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("REN_PLR_API_PASSWORD");
            }
        }

        public static string AutoAssistenteIaApiKey
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("AUTO_ASSISTENTE_IA_API_KEY");
            }
        }

        /// <summary>
        /// Of the four Okta properties, the client id and certificate kid are literals, while
        /// PrivateKeyOkta and SenhaCertificadoOkta come from conexao.dat.
        /// </summary>
        public static string ClientIdOkta
        {
            get
            {
                return "<okta-client-id>";
            }
        }

        public static string CertificadoKidOkta
        {
            get
            {
                return "<okta-certificate-kid>";
            }
        }

        public static string PrivateKeyOkta
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("OKTA_PRIVATE_KEY");
            }
        }

        public static string SenhaCertificadoOkta
        {
            get
            {
                return ConexaoDatModelFactory.TagConexaoDatParam("OKTA_CERTIFICADO_SENHA");
            }
        }



        

        /// <summary>
        /// A static readonly field, not a property: its value is built once at type initialization
        /// and, unlike the getters, never consults conexao.dat. It follows the Application Insights
        /// connection-string format of semicolon-separated Key=Value pairs, so a part is added or
        /// changed as one more such pair.
        /// </summary>
        public static readonly string ConnectionStringAppInsights = "InstrumentationKey=<instrumentation-key>;IngestionEndpoint=https://brazilsouth-1.in.applicationinsights.azure.com/;LiveEndpoint=https://brazilsouth.livediagnostics.monitor.azure.com/";
    }
}
