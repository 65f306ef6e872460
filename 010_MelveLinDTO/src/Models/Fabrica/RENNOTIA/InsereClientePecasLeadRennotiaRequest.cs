/*
 * Defines request and result shapes for lead-driven parts work. These are a client-insert request
 * that can carry a lead status change, inputs for an attendance and a follow-up action tied to a
 * contact, a seller-selection filter, and the configured lead parameters. Only the client-insert
 * request carries Required attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class InsereClientePecasLeadRennotiaRequest
    {
        [Required]
        public int CodigoCliente { get; set; }
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        /// <summary>
        /// Optional nested status change. Its own Empresa and Revenda are separate from the ones
        /// above, and nothing keeps them equal.
        /// </summary>
        public AtualizaStatusLeadRennotiaRequest? AtualizaStatusLeadRennotia { get; set; }
    }
    public class InsereOfiAtendimentoLeadRennotiaPecasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public char Origem { get; set; }
        public int Situacao { get; set; }
        public int Usuario { get; set; }
        public int BrirazoSolicitacao { get; set; }
    }
    /// <summary>
    /// TipoProvidencia and SubTipoProvidencia are single chars. DataProvidencia is a non-nullable
    /// DateTime, so it holds DateTime.MinValue unless set.
    /// </summary>
    public class InsereCacProvidenciaLeadRennotiaPecasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public int Providencia { get; set; }
        public int Usuario { get; set; }
        public int FormaContato { get; set; }
        public char TipoProvidencia { get; set; }
        public char SubTipoProvidencia { get; set; }
        public DateTime DataProvidencia { get; set; }
        public string DescricaoProvidencia { get; set; }
        public char AtivoPassivo { get; set; }
        public int UsuarioEncaminhado { get; set; }
    }
    public class SelRegistroVendedoresFaaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
        public bool MultiplaEscolha { get; set; }
    }
    /// <summary>
    /// Every parameter is a nullable int, so an unconfigured one stays null rather than 0. The
    /// Display names give the labels for UI code that reads DataAnnotations metadata.
    /// </summary>
    public class ParametrosLeadRennotiaResult
    {
        [Display(Name = "Forma Contato")]  
        public int? FormaContatoLead { get; set; }
        [Display(Name = "Tipo Contato")]
        public int? TipoContatoLead { get; set; }
        [Display(Name = "Sub-Tipo Contato")]
        public int? SubTipoContatoLead { get; set; }
        [Display(Name = "Origem Tráfego")]
        public int? OrigemTrafegoLead { get; set; }
        [Display(Name = "Departamento")]
        public int? DepartamentoLead { get; set; }
    }
}
