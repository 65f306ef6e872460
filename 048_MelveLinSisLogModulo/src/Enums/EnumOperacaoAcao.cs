namespace MelveLin.SisLog.Enums
{
    /// <summary>
    /// Action codes for SisLogBaseModel.Operacao when a process has no operation enum of its own
    /// (e.g. EnumListaProcessos.MetodosGerais). Constants, since callers assign them to the int field.
    /// </summary>
    public static class EnumOperacaoAcao
    {
        public const int PROCESSAMENTO = 1;
    }
}
