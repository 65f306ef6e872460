namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Notification kinds for the retreading exchange, numbered from 0 in declaration order.
    /// </summary>
    public enum TipoNotificacao : int
    {
        CRIAROS = 0,
        ALTERAROS = 1,
        CRIARCLIENTE = 2,
        ALTERARCLIENTE = 3,
        NOTASRECEPCAO = 4,
        NOTASDEVOLUCAO = 5,

    }
}
