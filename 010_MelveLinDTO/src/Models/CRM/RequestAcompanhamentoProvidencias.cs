/*
 * Filter request for the follow-up listing, checked by DataAnnotations when validated: company,
 * revenda and logged-in user IDs, an optional processing date and date range, selection strings,
 * and S/N switches.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class RequestAcompanhamentoProvidencias
    {
        [Required]
        public int Empresa { get; set; }
		[Required]
		public int Revenda { get; set; }
		[Required]
		public int UsuarioLogado { get; set; }
		/// <summary>
		/// Nullable dates let a caller omit any of the three; nothing here checks that DataInicial
		/// precedes DataFinal.
		/// </summary>
		public DateTime? DataProcessamento { get; set; }
		public DateTime? DataInicial { get; set; } 
		public DateTime? DataFinal { get; set; } 
		/// <summary>
		/// Required rejects null, an empty string and whitespace-only text, so some selection text
		/// must be sent.
		/// </summary>
		[Required]
		public string SelecionadosRevendas { get; set; }
		/// <summary>
		/// The other selection strings are optional and carry no format check here.
		/// </summary>
		public string? SelecionadosOrigemTrafego { get; set; }
		public string? SelecionadosSubTipoTrafego { get; set; }
		public string? SelecionadosUsuarios { get; set; }
		public string? SelecionadosTimeVenda { get; set; }
		public string? SelecionadosListaEventos { get; set; }
		/// <summary>
		/// Each switch must be exactly 'S' or 'N' when given; null passes validation and is left
		/// for the reader of the request to interpret.
		/// </summary>
		[RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public char? AgrupaPorListaEventos { get; set; } 
		[RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public char? SomenteResgateProv { get; set; } 
		[RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public char? ProvidenciaReclamacao { get; set; } 
		[RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public char? ApenasTentativasValidas { get; set; } 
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
		public char? OrigemRevisao {get;set; }
		[RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public char? OrigemSeguro { get; set; } 
		[RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public char? OrigemConsorcio { get; set; } 
		[RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public char? OrigemAtualizacaoKM { get; set; } 






	}
}
