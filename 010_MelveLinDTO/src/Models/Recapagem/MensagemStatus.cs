namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Delivery state of a retreading message. Criado (0) is the state of a new message before any
    /// delivery attempt.
    /// </summary>
    public enum MensagemStatus : int
    {
        Criado = 0,
        Entregando = 1,
        Entregue = 2,
        /// <summary>
        /// Erro and TentativaEntrega are separate states. TentativaEntrega has the highest number
        /// even though it falls between the others in meaning, so do not treat the values as an
        /// ordered progression.
        /// </summary>
        Erro = 3,
        TentativaEntrega = 4,

        // Other names the integration modules use for the same states.
        PENDENTE = Criado,
        Pendente = Criado,
        INICIO = Entregando,
        SUCESSO = Entregue,
        Sucesso = Entregue,
        Processado = Entregue,
        FIM = Entregue,
        FALHA = Erro,
        ERRO = Erro
    }
}
