using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Filter for the contact tracking query (AcompanhamentoFAAModulo.BuscarAcompanhamentoContato),
    /// the contacts counterpart of RequestAcompanhamentoProvidencias. The S/N flags are validated one
    /// by one.
    /// </summary>
    public class RequestAcompanhamentoContatos
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public DateTime? DataProcessamento { get; set; }
        public DateTime? DataInicial { get; set; }
        public DateTime? DataFinal { get; set; }
        [Required]
        public string SelecionadosRevendas { get; set; }
        public string? SelecionadosOrigemTrafego { get; set; }
        public string? SelecionadosSubTipoTrafego { get; set; }
        public string? SelecionadosUsuarios { get; set; }
        public string? SelecionadosTimeVenda { get; set; }
        public string? SelecionadosListaEventos { get; set; }
        public string? SelecionadosStatusLeadsLANRERIA { get; set; }
        /// <summary>
        /// 0 lists the open contacts, 1 the closed ones; any other value both.
        /// </summary>
        public int? SituacaoContato { get; set; }
        /// <summary>
        /// The user the selected users are matched against: 0 who opened the contact, 1 who it
        /// was first forwarded to, any other value who it is forwarded to now.
        /// </summary>
        public int? TipoFiltroUsuario { get; set; }
        /// <summary>
        /// 'A' filters the period by opening date; 'F' by closing date.
        /// </summary>
        public char? PeriodoAbertaFechada { get; set; }
        public int Participacao { get; set; }
        public string? IDHotLead { get; set; }
        public string? LeadIdGm { get; set; }
        public string? SomenteLeadsGm { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? AgrupaPorListaEventos { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? VendaRealizadaComOS { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? SomenteResgateCon { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? ContatoReclamacaoCon { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemHotLead { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemManual { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemPecas { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemVeiculos { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemOficina { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemTelefone { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemRevisao { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemSeguro { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemConsorcio { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemAtualizacaoKM { get; set; }
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? OrigemRetencao { get; set; }
    }
}
