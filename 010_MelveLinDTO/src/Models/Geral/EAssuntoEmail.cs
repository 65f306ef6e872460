namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// CorpoNoAssunto of a schedule: with Intacto the text of the message body is the e-mail's
    /// subject as it stands ('S', as the schedule e-mails compare it).
    /// </summary>
    public enum EAssuntoEmail
    {
        Intacto = 'S'
    }
}
