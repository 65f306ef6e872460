namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Endpoint for the scheduled severity job.
    /// </summary>
    public class RennotiaParametroAgendamentoSeveridadeModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlSeveridade { get; set; }
    }
}
