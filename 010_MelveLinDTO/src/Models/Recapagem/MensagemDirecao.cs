namespace MelveLin.DTO.Models.Recapagem
{
    /// <summary>
    /// Direction of a retreading message. Controle is 0 and is the default for an unset direction.
    /// </summary>
    public enum MensagemDirecao : int
    {
        Controle = 0,
        Entrada = 1,
        Saida = 2,
        Solicitacao = 3
    }
}
