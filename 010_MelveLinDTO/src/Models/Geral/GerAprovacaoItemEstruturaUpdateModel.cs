namespace MelveLin.DTO.Models.Geral
{
	/// <summary>
	/// Pairs the new data with the key of the record to update.
	/// </summary>
	public class GerAprovacaoItemEstruturaUpdateModel
	{
		/// <summary>
		/// Novos dados do registro que será atualizado.
		/// </summary>
		public GerAprovacaoItemModel NovosDadosRegistro { get; set; }
		/// <summary>
		/// Identificador do registro que será atualizado.
		/// </summary>
		public GerAprovacaoItemBaseModel IdentificadorRegistro { get; set; }
	}
}
