namespace MelveLin.Infra.Atributos
{
    /// <summary>
    /// Permissions the workshop agenda's route attributes list beside their status codes
    /// (AgendaController).
    /// </summary>
    public static class Permissoes
    {
        // Made out: a number none of the route attributes' status codes use; nothing compares it with data or enforces it.
        public const int OficinaAgendamentoVisualizar = 0;
    }
}
