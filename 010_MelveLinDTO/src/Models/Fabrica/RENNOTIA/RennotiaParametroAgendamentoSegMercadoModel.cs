namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Endpoint for the scheduled market-segment job.
    /// </summary>
    public class RennotiaParametroAgendamentoSegMercadoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlSegMercado { get; set; }
    }
}
