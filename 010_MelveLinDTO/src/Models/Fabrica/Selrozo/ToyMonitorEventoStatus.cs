namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    /// <summary>
    /// Status filter of the event monitor. Each value is the one-character code stored in
    /// TOY_LISTA_EVENTOS.STATUS (P pending, O processed, E error, F failure); TODOS adds no
    /// status condition.
    /// </summary>
    public enum ToyMonitorEventoStatus
    {
        TODOS = 0,
        Pendente = 'P',
        ProcessadoOK = 'O',
        Erro = 'E',
        Falha = 'F'
    }
}
