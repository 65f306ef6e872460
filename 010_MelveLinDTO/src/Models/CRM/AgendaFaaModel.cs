/*
 * Carries one agenda record for a contact and client, with DataAnnotations attributes that are
 * checked only when a caller runs a validator such as Validator.TryValidateObject or MVC model
 * binding. Range limits numbers, StringLength and MaxLength cap text, and RegularExpression
 * restricts single-char codes. A null value passes all of these, so only [Required] can demand
 * presence. One read-only property, ClassificacaoCliente, derives a label from
 * ClassificacaoRennotia; every other member is a plain settable property.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class AgendaFaaModel
    {
		/// <summary>
		/// An unset Empresa is 0, which Range rejects, so callers must fill it; 1 and 999999 both
		/// pass.
		/// </summary>
		[Required]
		[Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
		public int Empresa { get; set; }
		/// <summary>
		/// StringLength with MinimumLength 0 sets only a ceiling: an empty string passes, and 2001
		/// characters fail.
		/// </summary>
		[StringLength(maximumLength: 2000, MinimumLength = 0)]
		public string DesContato { get; set; }
		[Range(0, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
		public int DDDContato { get; set; }
		/// <summary>
		/// Because 9999999999 does not fit in int, this Range uses its double overload and compares
		/// the value as a double; the same applies to the other bounds of that size.
		/// </summary>
		[Range(0, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
		public long Ficha { get; set; }
		[StringLength(maximumLength: 5, MinimumLength = 0)]
		public string CodAtividade { get; set; }
		/// <summary>
		/// MaxLength caps the string at 80 characters, as StringLength would; null passes.
		/// </summary>
		[MaxLength(80)]
		public string ClienteHotLead { get; set; }
		[Range(0, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
		public int TelefoneContato { get; set; }
		public DateTime? DtaVisitaAgendadaPerseg { get; set; }
		[StringLength(maximumLength: 50, MinimumLength = 0)]
		public string Email { get; set; }
		[StringLength(maximumLength: 50, MinimumLength = 0)]
		public string TipoCli { get; set; }
		public char? PreAnalise { get; set; }
		/// <summary>
		/// RegularExpressionAttribute requires the whole text to match, so the char must be exactly
		/// one of N, U or C; 'n' or 'X' fails, and null is accepted.
		/// </summary>
		[RegularExpression(@"[NUC]", ErrorMessage = "N->Novos Varejo  U->Usados C->Vendas Corporativas")]
		public char? NovoUsado { get; set; }
		[RegularExpression(@"[RCIE]", ErrorMessage = "R->Resgate  C->Retornar  I->Iniciar  E->Encerrado")]
		public char? SituacaoCon { get; set; }
		/// <summary>
		/// Plain text with no link in this class to SituacaoCon; nothing here keeps the two
		/// consistent.
		/// </summary>
		public string DescricaoSituacaoCon { get; set; }
		[Range(0, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
		public int Questionario { get; set; }
		[RegularExpression(@"[SN]",ErrorMessage = "S-> Sim   N-> Não")]
		public char? PosVenda { get; set; }
		[Range(0, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
		public int Cliente { get; set; }
		public int QtdDias { get; set; }
		public int? Dias { get; set; }
		public char? ClassificacaoRennotia { get; set; }
		/// <summary>
		/// Read-only and computed on every access from ClassificacaoRennotia. A null value or any other
		/// char yields an empty string, never null. For example, '1' gives "Clientes ativos" and
		/// '7' gives "".
		/// </summary>
		public string ClassificacaoCliente 
		{
			get 
			{
				switch (ClassificacaoRennotia)
				{
					case '0':
						return  "Top Clientes";
					case '1':
						return "Clientes ativos";
					case '2':
						return "Clientes de baixa atividade";

				}
				return "";
			}
		}
		[Range(0, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
		public int Revenda { get; set; }
		/// <summary>
		/// Non-nullable, so an unset value is DateTime.MinValue, unlike nullable dates such as
		/// DtaVisitaAgendadaPerseg.
		/// </summary>
		public DateTime DtaContato { get; set; }
		[RegularExpression(@"[AP]", ErrorMessage = "A -> Ativo P -> Passivo")]
		public char? AtivoPassivo { get; set; }
		[StringLength(maximumLength: 17, MinimumLength = 0)]
		public string Chassi { get; set; }
		[StringLength(maximumLength: 7, MinimumLength = 0)]
		public string Placa { get; set; }
		[StringLength(maximumLength: 30, MinimumLength = 0)]
		public string DesOrigemTrafego { get; set; }
		[StringLength(maximumLength: 50, MinimumLength = 0)]
		public string AtivoReceptivo { get; set; }
		public DateTime ProximoContato { get; set; }
		/// <summary>
		/// Accepts one letter from the thirteen in the class; a char can only hold one letter, and
		/// any letter outside the set fails.
		/// </summary>
		[RegularExpression(@"[ACEGMOPRSTVKN]", ErrorMessage = "A -> Mensagem SMS  C -> Consórcio E -> Entradas G -> Seguro M -> Manual O -> Oficina P -> Peças R -> Revisão S -> Pesquisa Satisfação  T -> Telefone V -> Veículos K -> Atualização de KM N -> Retenção")]
		public char? Origem { get; set; }
		[StringLength(maximumLength: 3, MinimumLength = 0)]
		public string Possibilidade { get; set; }
		[StringLength(maximumLength: 30, MinimumLength = 0)]
		public string DesFamilia { get; set; }
		[StringLength(maximumLength: 100, MinimumLength = 0)]
		public string ModeloInteresse { get; set; }
		[StringLength(maximumLength: 100, MinimumLength = 0)]
		public string Origem2 { get; set; }
		[Range(0, 9999999999, ErrorMessage = "O valor deve estar entre 1 e 9999999999.")]
		public long Contato { get; set; }
		public int? Proposta { get; set; }
		[StringLength(maximumLength: 15, MinimumLength = 0)]
		public string Login { get; set; }
		[StringLength(maximumLength: 70, MinimumLength = 0)]
		public string Nome { get; set; }
		public string Logradouro { get; set; }
		public string Cidade { get; set; }
		public string Bairro { get; set; }
		public int DiaAniver { get; set; }
		public int MesAniver { get; set; }
		[StringLength(maximumLength: 70, MinimumLength = 0)]
		public string Aniversariante { get; set; }
		[StringLength(maximumLength: 20, MinimumLength = 0)]
		public string Telefone { get; set; }
		[StringLength(maximumLength: 20, MinimumLength = 0)]
		public string Celular { get; set; }
		[StringLength(maximumLength: 5, MinimumLength = 0)]
		public string Frotista { get; set; }
		[StringLength(maximumLength: 5, MinimumLength = 0)]
		public string Campanha { get; set; }
		[StringLength(maximumLength: 5, MinimumLength = 0)]
		public string Procon { get; set; }
		/// <summary>
		/// Length 0 or 1 only; IiStatusDescricao beside it is unconstrained.
		/// </summary>
		[StringLength(maximumLength: 1, MinimumLength = 0)]
		public string IiStatus { get; set; }
		public string IiStatusDescricao { get; set; }
		public int Providencias { get; set; }
		[StringLength(maximumLength: 30, MinimumLength = 0)]
		public string DesSubtipo { get; set; }
		[StringLength(maximumLength: 20, MinimumLength = 0)]
		public string AtencaoVendedor { get; set; }
		public DateTime? ProximoContatoPerseguidora { get; set; }
		[StringLength(maximumLength: 1, MinimumLength = 0)]
		public string Reclamacao { get; set; }
		[StringLength(maximumLength: 200, MinimumLength = 0)]
		public string OrigemLead { get; set; }
		[StringLength(maximumLength: 1000, MinimumLength = 0)]
		public string Mensagem { get; set; }
		public DateTime? DtaIntencaoAgendamento { get; set; }
		[StringLength(maximumLength: 100, MinimumLength = 0)]
		public string PreferenciaContato { get; set; }
		[StringLength(maximumLength: 6, MinimumLength = 0)]
		public string ShowRoom { get; set; }
		[StringLength(maximumLength: 20, MinimumLength = 0)]
		public string LeadLanreria { get; set; }
		[StringLength(maximumLength: 1, MinimumLength = 0)]
		public string HotLead { get; set; }
		/// <summary>
		/// Score and QtdVeiculosRennotia carry no validation attribute, so any value is accepted.
		/// </summary>
		public decimal Score { get; set; }
		public int? QtdVeiculosRennotia { get; set; }




    }
}
