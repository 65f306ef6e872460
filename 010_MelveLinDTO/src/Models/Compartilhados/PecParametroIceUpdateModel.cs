namespace MelveLin.DTO.Models.Compartilhados
{
    public class PecParametroIceUpdateModel
    {
    }
}
