/*
 * Flat record of one follow-up entry with no logic. It holds keys named Empresa, Revenda, Contato,
 * Providencia and Cliente, the entry's texts and dates, up to three area-code and phone pairs, and
 * extra descriptive fields in the second region.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class AcompanhamentoProvidenciasFAAModel
    {
        public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Contato { get; set; }
		public long Providencia { get; set; }
		public string DesProvidencia { get; set; }
		public long Cliente { get; set; }
		public long UsuarioEncaminhadoAtual { get; set; }
		public DateTime DtaProvidencia { get; set; }
		/// <summary>
		/// Nullable, unlike DtaProvidencia, so a missing next-contact date stays null rather than
		/// DateTime.MinValue.
		/// </summary>
		public DateTime? DtaNovoContato { get; set; }
		public string DesFormaContato { get; set; }
		public string DesOrigemTrafego { get; set; }
		public string AtivoReceptivo { get; set; }
		public char? TentativaValidaSTR { get; set; }
		public string Origem2 { get; set; }
		public long Usuario { get; set; }
		/// <summary>
		/// Each DDD/Telefone pair is nullable, so a pair may be absent in whole or in part.
		/// </summary>
		public int? DDD1 { get; set; }
		public long? Telefone1 { get; set; }
		public int? DDD2 { get; set; }
		public long? Telefone2 { get; set; }
		public int? DDD3 { get; set; }
		public long? Telefone3 { get; set; }
		public long UsuarioEncaminhado { get; set; }
		public char? AgendaTipoProv { get; set; }
		public string AgendaTipoProvDesc { get; set; }

		#region Novos Campos CTS

		public string DesMotivo { get; set; }
		public long? Proposta { get; set; }
		public string UsuarioAbriu { get; set; }
		public string PrimeiroEncaminhado { get; set; }
		public string NomeUsuario { get; set; }
		public string Nome { get; set; }
		public int? DiaAniver { get; set; }
		public int? MesAniver { get; set; }
		public string Aniversariante { get; set; }
		public string MotivoNaoVenda { get; set; }
		public string DesSubtipo { get; set; }
		/// <summary>
		/// A non-nullable char; when never set it holds '\0', not null.
		/// </summary>
		public char Reclamacao { get; set; }
		public string DescricaoEvento { get; set; }

        #endregion







    }
}
