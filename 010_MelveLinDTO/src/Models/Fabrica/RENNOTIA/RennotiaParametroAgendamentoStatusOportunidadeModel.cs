namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Endpoint for the scheduled opportunity-status job.
    /// </summary>
    public class RennotiaParametroAgendamentoStatusOportunidadeModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlStatusOportunidade { get; set; }
    }
}
