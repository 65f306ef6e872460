namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
	/// <summary>
	/// Encapsula as informações do web service
	/// </summary>
	public class ToyWebServiceModel
    {
		/// <summary>
		/// Recebe a URL do web service (sefaz)
		/// </summary>
		public string URL { get; set; }
    }
}
