namespace MelveLin.DTO.Results.Fabrica.RENNOTIA
{
	/// <summary>
	/// Model de direção das mensagens da API de LOG.
	/// </summary>
	public class RennotiaPortalClientesLogMensagemDirecao
	{
		/// <summary>
		/// Short construtor para a classe de RennotiaPortalClientesLogMensagemDirecao.
		/// </summary>
		/// <param name="mensagemDirecao">Direção da mensagem.</param>
		/// <param name="mensagemDirecaoDescricao">Descrição da direção da mensagem.</param>
		public RennotiaPortalClientesLogMensagemDirecao(int mensagemDirecao, string mensagemDirecaoDescricao)
		{
			// The constructor only copies its two arguments, so the code and its description are
			// kept side by side as one entry of a filter option list.
			this.MensagemDirecao = mensagemDirecao;
			// Both properties keep public setters, so a serializer can still fill them after
			// construction.
			this.MensagemDirecaoDescricao = mensagemDirecaoDescricao;
		}

		/// <summary>
		/// Direção da mensagem.
		/// </summary>
		public int MensagemDirecao { get; set; }

		/// <summary>
		/// Descrição da direção da mensagem.
		/// </summary>
		public string MensagemDirecaoDescricao { get; set; }
	}
}
