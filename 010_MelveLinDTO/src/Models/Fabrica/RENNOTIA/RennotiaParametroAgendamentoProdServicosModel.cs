namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Endpoint for the scheduled product and service job.
    /// </summary>
    public class RennotiaParametroAgendamentoProdServicosModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlProdServicos { get; set; }
    }
}
