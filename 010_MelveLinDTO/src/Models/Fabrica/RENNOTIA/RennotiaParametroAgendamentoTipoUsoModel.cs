namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Endpoint for the scheduled usage-type job.
    /// </summary>
    public class RennotiaParametroAgendamentoTipoUsoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlTipoUso { get; set; }
    }
}
