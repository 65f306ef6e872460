namespace MelveLin.DTO.Results.Fabrica.RENNOTIA
{
	/// <summary>
	/// Model de Status das mensagens da API de LOG.
	/// </summary>
	public class RennotiaPortalClientesLogMensagemStatus
	{
		/// <summary>
		/// Short construtor para a classe de RennotiaPortalClientesLogMensagemStatus.
		/// </summary>
		/// <param name="mensagemStatus">Status da mensagem.</param>
		/// <param name="mensagemStatusDescricao">Descrição do Status da mensagem.</param>
		public RennotiaPortalClientesLogMensagemStatus(int mensagemStatus, string mensagemStatusDescricao)
		{
			// The numeric status and its text travel together, so a client can show the text and
			// send back only the number.
			this.MensagemStatus = mensagemStatus;
			// No check is made on the description; an empty or null text is stored as given.
			this.MensagemStatusDescricao = mensagemStatusDescricao;
		}

		/// <summary>
		/// Status da mensagem.
		/// </summary>
		public int MensagemStatus { get; set; }

		/// <summary>
		/// Descrição do Status da mensagem.
		/// </summary>
		public string MensagemStatusDescricao { get; set; }
	}
}
