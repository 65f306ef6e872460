namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// CAC_CONTATO.STATUS_LEADS of a Renault lead: a new lead is written as 4 (ContatosInteressesModulo),
    /// a lead lost on a rejected proposal as 6 (ManutencaoPropostaModulo.ManterGeral); the time ratings are
    /// what BuscaStatusLeads gives an open lead against the alert and limit hours.
    /// </summary>
    public enum StatusLead
    {
        // codes made out: no file shows them; set to the database's values
        NoPrazo = 1,
        EmContato = 2,
        Vencida = 3,
        LeadEmAberto = 4,
        LeadPerdido = 6
    }

    /// <summary>
    /// CAC_PROVIDENCIA.TIPO_PROVIDENCIA (the filter of ContatosInteressesModulo: C, S, F).
    /// </summary>
    public enum TipoProvidenciaEnum
    {
        Completada = 'C',
        Fechada = 'F'
    }

    /// <summary>
    /// CAC_PROVIDENCIA.ATIVO_PASSIVO: 'A' active, 'P' passive.
    /// </summary>
    public enum AtivoPassivoEnum
    {
        Passivo = 'P'
    }

    /// <summary>
    /// CAC_PROVIDENCIA.SUB_TIPO_PROVIDENCIA of a contact's providence: 'N' normal, 'P' when the
    /// contact is closed as lost (the subtypes of ContatosInteressesModulo: N, O, R, A, P, C).
    /// </summary>
    public static class TipoContato
    {
        public const char Normal = 'N';
        public const char Perdido = 'P';
    }

    /// <summary>
    /// CAC_PROVIDENCIA.AGENDA_TIPO_PROV: 'T' a task (CacProvidenciaModulo's default).
    /// </summary>
    public static class AgendaTipoProv
    {
        public const char Tarefa = 'T';
    }
}
