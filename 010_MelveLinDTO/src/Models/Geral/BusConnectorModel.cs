namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Process event sent to the message bus for one company, dealership and user.
    /// </summary>
    public class BusConnectorModel
    {
        /// <summary>
        /// Empresa
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Revenda
        /// </summary>
        public int Revenda { get; set; }
        /// <summary>
        /// Código usuário
        /// </summary>
        public int Usuario { get; set; }
        /// <summary>
        /// Nome do processo
        /// </summary>
        public string NomeProcesso { get; set; }
        /// <summary>
        /// Identificador do evento
        /// </summary>
        public string EventoUuid { get; set; }
        /// <summary>
        /// Informações adicionais
        /// </summary>
        public string InfoAdicional { get; set; }
    }

    /// <summary>
    /// Bus bind request; inherits client credentials from the base request.
    /// </summary>
    public class BusBindModel : BusBaseRequest
    {
        /// <summary>
        /// Company
        /// </summary>
        public string Company { get; set; }
        /// <summary>
        /// Empresa
        /// </summary>
        public int Empresa { get; set; }
        /// <summary>
        /// Nome do processo
        /// </summary>
        public string NomeProcesso { get; set; }
        /// <summary>
        /// Url MelveLin
        /// </summary>
        public string UrlMelveLin { get; set; }
        /// <summary>
        /// Url MelveLin WebApp
        /// </summary>
        public string UrlMelveLinWebApp { get; set; }
        /// <summary>
        /// Uuid do evento
        /// </summary>
        public string UuidDoEvento { get; set; }
        /// <summary>
        /// Informações adicionais
        /// </summary>
        public string InfoAdicional { get; set; }
    }
}
