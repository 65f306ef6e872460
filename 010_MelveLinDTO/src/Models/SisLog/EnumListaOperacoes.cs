namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Operation codes written in SisLogBaseModel.Operacao (an int, so these are int constants).
    /// Select is 2, the code the lookups of the general functions log (Geral.Enumerados.Operacoes.Consultar).
    /// </summary>
    public static class EnumListaOperacoes
    {
        public const int Select = 2;
    }
}
