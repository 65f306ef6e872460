/*
 * Four plain settings records, each keyed by Empresa and Revenda: a lead query with an Operacao
 * code and an optional date window, a single leads address, a recovery address with its own
 * window, and the four CRM token settings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroObterLeadsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Operacao { get; set; }
        /// <summary>
        /// Both bounds are nullable DateTime, so either one may be left unset, and nothing here
        /// requires DataILeads to come before DataFLeads.
        /// </summary>
        public DateTime? DataILeads { get; set; }
        public DateTime? DataFLeads { get; set; }
    }

    public class RennotiaParametroAgendamentoLeadsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlLeads { get; set; }
    }

    public class RennotiaParametroRecuperacaoLeadsModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlRecuperacaoLeads { get; set; }
        public DateTime? DataILeads { get; set; }
        public DateTime? DataFLeads { get; set; }
    }

    /// <summary>
    /// Groups the token address, scope, client id and client secret that
    /// RennotiaParametroUpdateModel copies as CrmAccessTokenUrl through CrmClientSecret.
    /// </summary>
    public class RennotiaParametroValidarTokenModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string CrmAccessTokenUrl { get; set; }
        public string CrmRequestScope { get; set; }
        public string CrmClientId { get; set; }
        public string CrmClientSecret { get; set; }
    }
}
