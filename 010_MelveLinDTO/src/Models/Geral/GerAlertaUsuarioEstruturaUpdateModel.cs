namespace MelveLin.DTO.Models.Geral
{
	/// <summary>
	/// Pairs the new data with the key of the record to update.
	/// </summary>
	public class GerAlertaUsuarioEstruturaUpdateModel
	{
		/// <summary>
		/// Novos dados do registro que será atualizado.
		/// </summary>
		public GerAlertaUsuarioModel NovosDadosRegistro { get; set; }
		/// <summary>
		/// Identificador do registro que será atualizado.
		/// </summary>
		public GerAlertaUsuarioBaseModel IdentificadorRegistro { get; set; }
	}
}
