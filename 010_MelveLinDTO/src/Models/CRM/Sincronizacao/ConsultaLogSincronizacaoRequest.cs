namespace MelveLin.DTO.Models.CRM.Sincronizacao
{
    /// <summary>
    /// Sync log query filter; both dates are nullable, and Processo and Usuario are text.
    /// </summary>
    public class ConsultaLogSincronizacaoRequest
    {
        public DateTime? DataFim { get; set; }
        public DateTime? DataInicio { get; set; }
        public string Processo { get; set; }
        public string Usuario { get; set; }
    }
}
