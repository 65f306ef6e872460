namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Endpoint for the scheduled lost-sale reason job.
    /// </summary>
    public class RennotiaParametroAgendamentoMotVendaPerdidaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlMotVendaPerdida { get; set; }
    }
}
