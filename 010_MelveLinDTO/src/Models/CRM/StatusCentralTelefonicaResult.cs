namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Combines the exchange status with the list of ClienteIdentificadoModel entries.
    /// </summary>
    public class StatusCentralTelefonicaResult
    {
        public StatusCentralTelefonica SituacaoCentralTelefonica { get; set; }
        public List<ClienteIdentificadoModel> ClientesIdentificados { get; set; }
    }
}
