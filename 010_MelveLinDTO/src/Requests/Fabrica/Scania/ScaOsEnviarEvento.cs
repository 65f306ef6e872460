namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    /// <summary>
    /// Event codes of a SCA_OS_ENVIAR queue row (column EVENTO, one character), as the writers of
    /// the queue store them: 'O' order, 'R' request (reclamação), 'S' labour line, 'P' part line,
    /// 'A' attendance (the work order's tag).
    /// </summary>
    public static class ScaOsEnviarEvento
    {
        public const char OS = 'O';
        public const char SOLICITACAO = 'R';
        public const char SERVICO = 'S';
        public const char PEPECA = 'P';
        public const char ATENDIMENTO = 'A';
    }
}
