using System.ComponentModel.DataAnnotations;

namespace APISalesForceTokenModel
{

    /// <summary>
    /// OAuth-style token reply from the CRM service. Every field is nullable because a failed
    /// request may leave any of them unset.
    /// </summary>
    public class SaleForceZalvirioTokenModel
    {
        /// <summary>
        /// token para autenticação nas próximas API
        /// </summary>
        public string? access_token { get; set; }

        /// <summary>
        /// Bearer
        /// </summary>
        public string? token_type { get; set; }

        /// <summary>
        /// 600
        /// </summary>
        public int? expires_in { get; set; }

        /// <summary>
        /// Scope as returned by the service, space-separated in OAuth replies.
        /// </summary>
        public string? scope { get; set; }

        /// <summary>
        /// timestamp da operação  
        /// </summary>
        public string? issued_at { get; set; }

        /// <summary>
        /// Campo informa o motivo do erro de obter Token
        /// </summary>
        public string? msgValidacao { get; set; }

    }
}
