namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    /// <summary>
    /// The answers of a dealer checklist question as stored in CAC_PROCESSO_RESPOSTA.RESPOSTA (one char).
    /// </summary>
    public enum ResponderDealerSimNaoEnum
    {
        Sim = 'S',
        Nao = 'N'
    }
}
