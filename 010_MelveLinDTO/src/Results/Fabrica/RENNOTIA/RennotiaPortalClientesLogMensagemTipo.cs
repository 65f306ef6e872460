namespace MelveLin.DTO.Results.Fabrica.RENNOTIA
{
	/// <summary>
	/// Model de Tipo das mensagens da API de LOG.
	/// </summary>
	public class RennotiaPortalClientesLogMensagemTipo
	{
		/// <summary>
		/// Short construtor para a classe de RennotiaPortalClientesLogMensagemTipo.
		/// </summary>
		/// <param name="mensagemTipo">Tipo de mensagem.</param>
		/// <param name="mensagemTipoDescricao">Descrição do Tipo de mensagem.</param>
		public RennotiaPortalClientesLogMensagemTipo(int mensagemTipo, string mensagemTipoDescricao)
		{
			// The type code is stored unchanged; the default filter's MensagemTipo is compared
			// against these values.
			this.MensagemTipo = mensagemTipo;
			// The description is display text only and takes no part in any comparison here.
			this.MensagemTipoDescricao = mensagemTipoDescricao;
		}

		/// <summary>
		/// Tipo de mensagem.
		/// </summary>
		public int MensagemTipo { get; set; }

		/// <summary>
		/// Descrição do Tipo de mensagem.
		/// </summary>
		public string MensagemTipoDescricao { get; set; }
	}
}
