namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Situation and status a proposal holds in the RENNOTIA CRM (VEI_PROPOSTA columns).
    /// </summary>
    public class DadosPropostaRennotia
    {
        public string SituacaoPropostaRennotia { get; set; }
        public string StatusPropostaRennotia { get; set; }
    }
}
