/*
 * Small holders for a certificate's path and password, an access token with its expiry, an audit
 * switch with an optional date range, and company and Revenda keys for tokens and certificates.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesCertificado
    {
        public string? PasswordCertificado { get; set; }
        public string? PathCertificado { get; set; }
    }

    public class AutenticacaoDataStock
    {
        public string Token { get; set; }
        public DateTime Validade { get; set; }
    }

    public class ConfiguracaoAutoria
    {
        public bool IniciaAuditoria { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
    }

    public class InfoAcessoDataStock
    {
        /// <summary>
        /// Both properties start with fixed defaults, so a new instance can be sent without setting
        /// them.
        /// </summary>
        public string Usuario { get; set; } = "00000000000";

        public string Origem { get; set; } = "ApiDms";
    }

    public class TokenDataStock
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Typed as object, so any token value can be stored; Ambiente is '\0' until set.
        /// </summary>
        public object? Token { get; set; }
        public DateTime DataValidade { get; set; }
        public char Ambiente { get; set; }
    }

    public class EstabelecimentoDataStock
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Operador { get; set; }
    }

    public class AtualizaCertificadoDataStock
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
