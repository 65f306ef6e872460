namespace MelveLin.DTO.Models.SAC
{
    /// <summary>
    /// Kinds of record a process writes in the system log (the operation of the log line).
    /// </summary>
    public enum EnumRegistrosProcesso
    {
        // codes made out: no file shows them; set to the database's values (99 as the error
        // operation of EnumListaOperacoesIntegracaoDrabetix)
        HISTORICO_DE_ERRO = 99
    }
}
