/*
 * Carries two access tokens, each with an optional expiry, plus an environment number, on top of
 * what BaseAuth holds.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class AuthProxyModel : BaseAuth
    {
        public AuthProxyModel()
        { }

        /// <summary>
        /// Hands admin and ambiente to the BaseAuth constructor only; its own body sets nothing.
        /// </summary>
        public AuthProxyModel(bool admin, int ambiente)
            : base(admin, ambiente)
        { }

        public string TokenProxy { get; set; }

        public string TokenStone { get; set; }

        public DateTime? DataExpiracaoProxy { get; set; }

        public DateTime? DataExpiracaoStone { get; set; }

        public int Ambiente { get; set; }
    }
}
