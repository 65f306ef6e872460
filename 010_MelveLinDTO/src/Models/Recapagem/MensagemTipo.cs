namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Kind of retreading message. Gravacao is 0 and is the default.
    /// </summary>
    public enum MensagemTipo : int
    {
        Gravacao = 0,
        Mensagem = 1,
        Retorno = 2,

        /// <summary>
        /// A failure: the log row carries the stack trace and the exception texts.
        /// </summary>
        Excecao = 3,
        // Other names the integration modules use for the same kinds.
        DSICO = Gravacao,
        Permanente = Gravacao,
        ENVIO = Mensagem,
        INFORMATIVO = Mensagem,
        Notificacao = Mensagem,
        Temporaria = Mensagem,
        Processo = Mensagem,
        RETORNO = Retorno,
        Resposta = Retorno,
        EXCEPTION = Excecao,
        Exception = Excecao,
        ERRO = Excecao
    }
}
