namespace MelveLin.DTO.Models.Recapagem
{
    public class JunNotificacoesUsuarioModel : JunNotificacoesUsuarioBaseModel
    {
    }
}
