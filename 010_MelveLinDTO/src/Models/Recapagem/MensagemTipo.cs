namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Kind of retreading message. Gravacao is 0 and is the default.
    /// </summary>
    public enum MensagemTipo : int
    {
        Gravacao = 0,
        Mensagem = 1,
        Retorno = 2
    }
}
