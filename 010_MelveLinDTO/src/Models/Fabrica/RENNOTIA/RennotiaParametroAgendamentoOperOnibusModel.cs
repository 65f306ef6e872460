namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Endpoint for the scheduled bus-operation job.
    /// </summary>
    public class RennotiaParametroAgendamentoOperOnibusModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlOperOnibus { get; set; }
    }
}
