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
        IntegracaoInativa
    }
}
