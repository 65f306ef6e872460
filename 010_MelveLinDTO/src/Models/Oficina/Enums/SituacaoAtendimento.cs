namespace MelveLin.DTO.Models.Oficina.Enums
{
    /// <summary>
    /// The situation of a workshop visit as OfiAtendimentoModulo reads it: 0 open, 1 service order, 6 quoted (open
    /// with a quote), 8 cancelled, 9 closed.
    /// </summary>
    public enum SituacaoAtendimento
    {
        Aberto = 0,
        OSAberta = 1,
        AprovacaoOrcamento = 6,
        Cancelado = 8,
        Encerrado = 9
    }
}
