namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// The order here differs from TStatus, so do not cast one to the other by number.
    /// </summary>
    public enum EnumStatus
    {
        ChamadaAtiva,
        Livre,
        Bloqueado,
        Chamando,
        IntegracaoInativa,
        // codes made out: no file shows them; set to the database's values
        // (extension states CentralTelefonicaModulo reads from CAC_LIGACAO_STATUS.STATUS: D, B, A, C, or none)
        SEMSTATUS,
        DESLIGADO,
        BLOQUEADO,
        LIGADO,
        CHAMANDO
    }
}
