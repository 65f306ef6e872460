namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Endpoint for the scheduled proposal-status job.
    /// </summary>
    public class RennotiaParametroAgendamentoSituacaoPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string UrlSituacaoProposta { get; set; }
    }
}
