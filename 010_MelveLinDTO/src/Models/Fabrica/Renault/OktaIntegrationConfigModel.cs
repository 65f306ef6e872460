using MelveLin.Infra;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Objecto de transferencia de dados da tabela REN_INTEGRACACAO_PARAMETROS, CODIGO DA REALIZAÇÃO 253720,
    /// para beneficiamento de integração da fabrica renault ERP DMS.
    /// </summary>
    public class OktaIntegrationConfigModel
    {
        /// <summary>
        /// Código da empresa.
        /// </summary>
        public int Empresa { get; set; }

        /// <summary>
        /// Código da revenda.
        /// </summary>
        public int Revenda { get; set; }

        /// <summary>
        /// endpoint url ou Url da Base de Dados Renault Oauth2 para solicitação do ticket de acesso
        /// </summary>
        public string UrlToken { get; set; }

        /// <summary>
        /// Client ID para realizar Oauth na Renault
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Chave kid do certificado de segurança da Revenda para acesso Api Integração Renault DMS
        /// </summary>
        public string CertificadoKid { get; set; }

        /// <summary>
        /// Chave privada do certificado de segurança da Revenda para acesso Api Integração Renault DMS
        /// </summary>
        public string PrivateKey { get; set; }

        /// <summary>
        /// Senha chave privada do certificado de segurança da Revenda para acesso Api Integração Renault DMS
        /// </summary>
        public string SenhaCertificado { get; set; }
    }
}
