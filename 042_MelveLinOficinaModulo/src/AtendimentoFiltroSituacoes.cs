namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Codes of the situation filter of the workshop visits (OfiAtendimentoModulo), in the order the
    /// filter list offers them. Each is one digit, as the selection string is searched digit by digit.
    /// </summary>
    public enum AtendimentoFiltroSituacoes : byte
    {
        Todos = 0,
        Aberto = 1,
        Orcado = 2,
        Os = 3,
        Encerrado = 4,
        Cancelado = 5,
        FrenteDeCaixa = 6
    }
}
